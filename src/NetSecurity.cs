using System.IO;

public class NetSecurity
{
	public static Crc32 crc = new Crc32();

	// writes message length and checksum into the header
	public static void Encode(BinaryWriter bw)
	{
		// Position after writing is the total message length; the header's length field holds it
		// truncated to 16 bits.
		int msgByteLength = (int)bw.BaseStream.Position;
		ushort lengthField = (ushort)msgByteLength;
		bw.BaseStream.Position = 1; // skip first byte
		bw.Write(lengthField);

		// The checksum covers bytes 7 up to the end, i.e. everything after the 1-byte command,
		// 2-byte length and 4-byte checksum.
		uint checkSum = crc.ComputeChecksumFromTo(bw.BaseStream, 7, msgByteLength);

		// compute chksum & length
		bw.BaseStream.Position = 3;
		bw.Write(checkSum);
		// Restores the stream position to the end so callers can send exactly msgByteLength bytes.
		bw.BaseStream.Position = msgByteLength;
	}
}
