/*
 * Static helpers that write and read zero-terminated ASCII strings, coordinates packed into 16-bit
 * integers at 0.05 units per step, and angles packed into one signed byte.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;

/* Some simple binary read/write utils */
internal class BinaryUtils
{
	private static byte[] buff = new byte[8192];

	public static void writeStr(BinaryWriter w, string s)
	{
		byte[] bytes = Encoding.ASCII.GetBytes(s);
		for (int i = 0; i < bytes.Length; i++)
		{
			w.Write(bytes[i]);
		}
		// readStr stops at this zero byte, so a string holding a zero character reads back only up
		// to it.
		w.Write((byte)0);
	}


	public static string readStr(BinaryReader br)
	{
		int strLen = 0;
		while (true)
		{
			byte b = br.ReadByte();
			buff[strLen] = b;
			strLen++;

			if (b == 0)
			{
				// String end marker is found
				break;
			}
		}

		// Ignore the end marker (we don't need to return it)
		return Encoding.ASCII.GetString(buff, 0, strLen - 1);
	}

	internal static float shortToCoord(short s)
	{
		return s * 0.05f;
	}

	internal static void writeHalfVec(BinaryWriter bw, Vector3 p)
	{
		writeHalf(bw, p.x);
		writeHalf(bw, p.y);
		writeHalf(bw, p.z);
	}

	internal static short coordToShort(float f)
	{
		// The cast truncates toward zero: 1.23 becomes 24, which reads back as 1.2.
		return (short)(f * 20);
	}

	internal static float readHalf(BinaryReader br)
	{
		short c = br.ReadInt16();
		return shortToCoord(c);
	}

	internal static void writeHalf(BinaryWriter bw, float f)
	{
		short s = coordToShort(f);
		bw.Write(s);
	}

	internal static float readAngle360AsByte(BinaryReader br)
	{
		return br.ReadSByte() * (360f / 256);
	}

	internal static void writeAngle360AsByte(BinaryWriter bw, float a)
	{
		// Example: 270 gives 192, stored as sbyte -64, which reads back as -90.
		sbyte b = (sbyte)(((int)((a * 256) / 360)) & 0xFF);
		bw.Write(b);
	}
}
