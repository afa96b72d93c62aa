using System.IO;

/// <summary>
/// Standard CRC-32 (reflected polynomial 0xEDB88320, initial value and final xor 0xFFFFFFFF) over
/// the bytes [from, to) of a stream or an array.
/// </summary>
public class Crc32
{
	static uint[] table;

	public Crc32()
	{
		if (table != null)
		{
			return;
		}

		uint[] t = new uint[256];
		for (uint i = 0; i < 256; i++)
		{
			uint c = i;
			for (int k = 0; k < 8; k++)
			{
				c = ((c & 1) != 0) ? (0xEDB88320 ^ (c >> 1)) : (c >> 1);
			}
			t[i] = c;
		}
		table = t;
	}

	/// <summary>
	/// Moves the stream to from and reads up to to; the stream is left at to.
	/// </summary>
	public uint ComputeChecksumFromTo(Stream s, int from, int to)
	{
		byte[] bytes = new byte[to - from];
		s.Position = from;
		s.ReadExactly(bytes, 0, bytes.Length);
		return ComputeChecksumFromTo(bytes, 0, bytes.Length);
	}

	public uint ComputeChecksumFromTo(byte[] bytes, int from, int to)
	{
		uint crc = 0xFFFFFFFF;
		for (int i = from; i < to; i++)
		{
			crc = table[(crc ^ bytes[i]) & 0xFF] ^ (crc >> 8);
		}
		return crc ^ 0xFFFFFFFF;
	}
}
