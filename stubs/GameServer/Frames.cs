// Stands in for the game's server: reads and writes the frames the client's network sends.
using System;
using System.IO;

namespace gameserver
{
	internal static class Frames
	{
		private const int MaxFrameBytes = 64 * 1024 * 1024;

		/// <summary>
		/// False at the end of the stream.
		/// </summary>
		public static bool Read(Stream stream, out byte[] header, out byte[] payload)
		{
			header = null;
			payload = null;
			byte[] length = new byte[4];
			if (!ReadFully(stream, length))
			{
				return false;
			}
			int size = ReadInt(length, 0);
			if (size < 4 || size > MaxFrameBytes)
			{
				throw new IOException("Bad frame length " + size);
			}
			byte[] frame = new byte[size];
			if (!ReadFully(stream, frame))
			{
				return false;
			}
			int headerLength = ReadInt(frame, 0);
			if (headerLength < 0 || headerLength > size - 4)
			{
				throw new IOException("Bad header length " + headerLength);
			}
			header = new byte[headerLength];
			Buffer.BlockCopy(frame, 4, header, 0, headerLength);
			payload = new byte[size - 4 - headerLength];
			Buffer.BlockCopy(frame, 4 + headerLength, payload, 0, payload.Length);
			return true;
		}

		public static void Write(Stream stream, byte[] header, byte[] payload)
		{
			byte[] frame = new byte[8 + header.Length + payload.Length];
			WriteInt(frame, 0, 4 + header.Length + payload.Length);
			WriteInt(frame, 4, header.Length);
			Buffer.BlockCopy(header, 0, frame, 8, header.Length);
			Buffer.BlockCopy(payload, 0, frame, 8 + header.Length, payload.Length);
			stream.Write(frame, 0, frame.Length);
		}

		private static bool ReadFully(Stream stream, byte[] buffer)
		{
			int read = 0;
			while (read < buffer.Length)
			{
				int n = stream.Read(buffer, read, buffer.Length - read);
				if (n <= 0)
				{
					return false;
				}
				read += n;
			}
			return true;
		}

		private static int ReadInt(byte[] bytes, int offset)
		{
			return (bytes[offset] << 24) | (bytes[offset + 1] << 16) | (bytes[offset + 2] << 8) | bytes[offset + 3];
		}

		private static void WriteInt(byte[] bytes, int offset, int value)
		{
			bytes[offset] = (byte)(value >> 24);
			bytes[offset + 1] = (byte)(value >> 16);
			bytes[offset + 2] = (byte)(value >> 8);
			bytes[offset + 3] = (byte)value;
		}
	}
}
