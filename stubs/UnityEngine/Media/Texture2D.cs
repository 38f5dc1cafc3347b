// Stand-in for Unity's engine (UnityEngine.Texture2D): an image of width x height pixels (a new one is opaque white); EncodeToPNG writes a real PNG file of them.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	public class Texture2D : Object
	{
		private static readonly byte[] PNG_SIGNATURE = { 137, 80, 78, 71, 13, 10, 26, 10 };
		private static uint[] s_crcTable;

		private int m_width;
		private int m_height;
		// RGBA, 4 bytes a pixel, rows from the bottom up (Unity's order)
		private byte[] m_pixels;

		public Texture2D(int width, int height)
		{
			if (width <= 0 || height <= 0)
			{
				throw new ArgumentException("Texture2D: width and height must be positive");
			}
			m_width = width;
			m_height = height;
			m_pixels = new byte[width * height * 4];
			for (int i = 0; i < m_pixels.Length; i++)
			{
				m_pixels[i] = 255;
			}
		}

		// PNG: 8-bit RGBA, no interlace, rows from the top down
		public byte[] EncodeToPNG()
		{
			using (MemoryStream png = new MemoryStream())
			{
				png.Write(PNG_SIGNATURE, 0, PNG_SIGNATURE.Length);

				byte[] header = new byte[13];
				WriteBigEndian(header, 0, (uint)m_width);
				WriteBigEndian(header, 4, (uint)m_height);
				header[8] = 8;	// bit depth
				header[9] = 6;	// colour type: truecolour with alpha
				header[10] = 0;	// compression: deflate
				header[11] = 0;	// filter method
				header[12] = 0;	// no interlace
				WriteChunk(png, "IHDR", header);

				WriteChunk(png, "IDAT", CompressedScanlines());
				WriteChunk(png, "IEND", new byte[0]);
				return png.ToArray();
			}
		}

		private byte[] CompressedScanlines()
		{
			int rowBytes = m_width * 4;
			using (MemoryStream compressed = new MemoryStream())
			{
				using (ZLibStream zlib = new ZLibStream(compressed, CompressionLevel.Optimal, true))
				{
					byte[] filter = { 0 };
					for (int row = m_height - 1; row >= 0; row--)
					{
						zlib.Write(filter, 0, 1);
						zlib.Write(m_pixels, row * rowBytes, rowBytes);
					}
				}
				return compressed.ToArray();
			}
		}

		private static void WriteChunk(Stream png, string type, byte[] data)
		{
			byte[] length = new byte[4];
			WriteBigEndian(length, 0, (uint)data.Length);
			png.Write(length, 0, 4);

			byte[] typeBytes = Encoding.ASCII.GetBytes(type);
			png.Write(typeBytes, 0, 4);
			png.Write(data, 0, data.Length);

			uint crc = 0xFFFFFFFFu;
			crc = UpdateCrc(crc, typeBytes);
			crc = UpdateCrc(crc, data);
			byte[] crcBytes = new byte[4];
			WriteBigEndian(crcBytes, 0, crc ^ 0xFFFFFFFFu);
			png.Write(crcBytes, 0, 4);
		}

		// CRC-32 (polynomial 0xEDB88320), as the PNG specification defines it
		private static uint UpdateCrc(uint crc, byte[] bytes)
		{
			if (s_crcTable == null)
			{
				uint[] table = new uint[256];
				for (uint n = 0; n < 256; n++)
				{
					uint c = n;
					for (int k = 0; k < 8; k++)
					{
						c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
					}
					table[n] = c;
				}
				s_crcTable = table;
			}
			foreach (byte b in bytes)
			{
				crc = s_crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
			}
			return crc;
		}

		private static void WriteBigEndian(byte[] buffer, int offset, uint value)
		{
			buffer[offset] = (byte)(value >> 24);
			buffer[offset + 1] = (byte)(value >> 16);
			buffer[offset + 2] = (byte)(value >> 8);
			buffer[offset + 3] = (byte)value;
		}
	}
}
