/*
 * Serializes ProtoItem objects into protocol buffer wire format by appending bytes to one growing
 * list. Each Write overload first writes a tag, which is the field number shifted left by three
 * and ORed with the wire type, and then writes the value. The array overloads repeat the tag for
 * every element. A nested ProtoItem writes itself into the same buffer, and its length is inserted
 * in front of it afterward. ToBytes runs a whole object: the item's Write calls back into these
 * overloads, and GetBytes then copies the buffer out.
 */
using System.Collections.Generic;
using System;
using System.Text;

namespace raksha
{
	public class ProtoOutput
	{
		private List<byte> ioBuffer;

		public ProtoOutput(int estimateSize = 128)
		{
			this.ioBuffer = new List<byte>(estimateSize);
		}

		/// <summary>
		/// These bytes follow the low 35 bits of a negative int and carry its sign bits up to bit
		/// 63, so a negative int takes the same ten bytes as a negative long.
		/// </summary>
		private static readonly byte[] NEGATIVE_VAR_INT_SUFFIX = new byte[] { 0xff, 0xff, 0xff, 0xff, 0x01 };
		private static readonly UTF8Encoding encoding = new UTF8Encoding();

		public static byte[] ToBytes(ProtoItem obj, int estimateByteSize = 128)
		{
			ProtoOutput output = new ProtoOutput(estimateByteSize);
			obj.Write(output);
			return output.GetBytes();
		}

		public static void ToStream(ProtoItem obj, System.IO.Stream stream, int estimateByteSize = 128)
		{
			byte[] bytes = ToBytes(obj);
			stream.Write(bytes, 0, bytes.Length);
		}

		public byte[] GetBytes()
		{
			return ioBuffer.ToArray();
		}

		/// <summary>
		/// The field number must fit in 29 bits, because the three-bit shift drops any higher bits.
		/// Varint is wire type 0, so nothing is ORed into the tag. A negative value is
		/// sign-extended to 64 bits and always takes ten bytes; WriteZ gives small negatives short
		/// encodings instead.
		/// </summary>
		public void Write(uint field, int value)
		{
			WriteVarUint(field << 3);
			if (value < 0)
			{
				WriteNegativeVarInt(value);
			}
			else
			{
				WriteVarUint((uint)value);
			}
		}

		/// <summary>
		/// The value is zigzag-encoded first so that small magnitudes stay short: -1 becomes 1, 1
		/// becomes 2, and -2 becomes 3.
		/// </summary>
		public void WriteZ(uint field, int value)
		{
			WriteVarUint(field << 3);
			WriteVarUint(Zig(value));
		}

		/// <summary>
		/// A null or empty array writes nothing. Each element gets its own tag rather than being
		/// packed into one length-delimited block.
		/// </summary>
		public void WriteZ(uint field, int[] value)
		{
			if (value != null && value.Length > 0)
			{
				for (int i = 0, count = value.Length; i < count; i++)
				{
					WriteZ(field, value[i]);
				}
			}
		}

		public void Write(uint field, uint value)
		{
			WriteVarUint(field << 3);
			WriteVarUint(value);
		}

		public void Write(uint field, uint[] value)
		{
			if (value != null && value.Length > 0)
			{
				for (int i = 0, count = value.Length; i < count; i++)
				{
					Write(field, value[i]);
				}
			}
		}

		public void Write(uint field, long value)
		{
			WriteVarUint(field << 3);
			if (value < 0)
			{
				WriteNegativeVarLong(value);
			}
			else
			{
				WriteVarUlong((ulong)value);
			}
		}

		public void WriteZ(uint field, long value)
		{
			WriteVarUint(field << 3);
			WriteVarUlong(Zig(value));
		}

		public void Write(uint field, ulong value)
		{
			WriteVarUint(field << 3);
			WriteVarUlong(value);
		}

		public void Write(uint field, float value)
		{
			// The float's bits are reinterpreted as an int and written as four little-endian bytes
			// after a Fixed32 tag.
			WriteVarUint((field << 3) | (uint)(WireType.Fixed32));
			WriteInt32(BitConverter.ToInt32(BitConverter.GetBytes(value), 0));
		}

		public void Write(uint field, float[] value)
		{
			if (value != null && value.Length > 0)
			{
				for (int i = 0, count = value.Length; i < count; i++)
				{
					Write(field, value[i]);
				}
			}
		}

		public void Write(uint field, double value)
		{
			WriteVarUint((field << 3) | (uint)WireType.Fixed64);
			WriteInt64(BitConverter.ToInt64(BitConverter.GetBytes(value), 0));
		}

		public void Write(uint field, string value)
		{
			WriteVarUint((field << 3) | (uint)(WireType.String));
			// A null string and an empty string both encode as length 0, so the two produce
			// identical bytes.
			if (value == null || value.Length == 0)
			{
				WriteVarUint(0);
			}
			else
			{
				byte[] bytes = encoding.GetBytes(value);
				WriteVarUint((uint)bytes.Length);
				ioBuffer.AddRange(bytes);
			}
		}

		public void Write(uint field, string[] value)
		{
			if (value != null && value.Length > 0)
			{
				foreach (string item in value)
				{
					// Null elements are skipped, so fewer entries than value.Length can be
					// written.
					if (item != null)
					{
						Write(field, item);
					}
				}
			}
		}

		public void Write(uint field, bool value)
		{
			WriteVarUint(field << 3);
			// A single raw byte of 0 or 1 is identical to the varint encoding of that value.
			ioBuffer.Add(value ? (byte)1 : (byte)0);
		}

		public void Write(uint field, ProtoItem value)
		{
			WriteVarUint((field << 3) | (uint)(WireType.String));
			if (value != null)
			{
				// The child's length is not known before it is written. So the child is written
				// first, and then its byte count is inserted at pos as a varint prefix. For
				// example, a 300-byte child gets AC 02 inserted in front of it.
				int pos = ioBuffer.Count;
				value.Write(this);
				InsertVarUint((uint)(ioBuffer.Count - pos), pos);
			}
			else
			{
				// A null item writes length 0, which is the same bytes an item with no fields set
				// would produce.
				WriteVarUint(0);
			}
		}

		private void InsertVarUint(uint value, int index)
		{
			// Each insert shifts the later bytes right, so index advances to keep the prefix bytes
			// in order. The last byte inserted, at index - 1, then has its continuation bit
			// cleared.
			do
			{
				ioBuffer.Insert(index++, (byte)((value & 0x7f) | 0x80));
				value >>= 7;
			} while (value != 0);
			ioBuffer[index - 1] &= 0x7f;
		}

		public void Write(uint field, ProtoItem[] value)
		{
			if (value != null && value.Length > 0)
			{
				for (int i = 0, count = value.Length; i < count; i++)
				{
					Write(field, value[i]);
				}
			}
		}

		/// <summary>
		/// Values are written little-endian in base 128: seven bits per byte, with the high bit set
		/// on every byte but the last. 300 gives AC 02, and 0 gives a single 00 because the loop
		/// always runs once.
		/// </summary>
		private void WriteVarUint(uint value)
		{
			do
			{
				ioBuffer.Add((byte)((value & 0x7f) | 0x80));
				value >>= 7;
			} while (value != 0);
			ioBuffer[ioBuffer.Count - 1] &= 0x7f;
		}

		private void WriteNegativeVarInt(int value)
		{
			// The arithmetic shift keeps the bits above 31 as ones, so each cast byte carries
			// seven payload bits plus any sign bits shifted in.
			ioBuffer.Add((byte)((value) | 0x80));
			ioBuffer.Add((byte)((value >> 7) | 0x80));
			ioBuffer.Add((byte)((value >> 14) | 0x80));
			ioBuffer.Add((byte)((value >> 21) | 0x80));
			ioBuffer.Add((byte)((value >> 28) | 0x80));
			ioBuffer.AddRange(NEGATIVE_VAR_INT_SUFFIX);
		}

		private void WriteVarUlong(ulong value)
		{
			do
			{
				ioBuffer.Add((byte)((value & 0x7f) | 0x80));
				value >>= 7;
			} while (value != 0);
			ioBuffer[ioBuffer.Count - 1] &= 0x7f;
		}

		private void WriteNegativeVarLong(long value)
		{
			// Nine seven-bit groups cover bits 0 to 62. The final 0x01 carries bit 63, which is
			// set for every negative long, giving ten bytes in total.
			ioBuffer.Add((byte)((value) | 0x80));
			ioBuffer.Add((byte)((value >> 7) | 0x80));
			ioBuffer.Add((byte)((value >> 14) | 0x80));
			ioBuffer.Add((byte)((value >> 21) | 0x80));
			ioBuffer.Add((byte)((value >> 28) | 0x80));
			ioBuffer.Add((byte)((value >> 35) | 0x80));
			ioBuffer.Add((byte)((value >> 42) | 0x80));
			ioBuffer.Add((byte)((value >> 49) | 0x80));
			ioBuffer.Add((byte)((value >> 56) | 0x80));
			ioBuffer.Add((byte)0x01);
		}

		/// <summary>
		/// Fixed-width values are written least significant byte first.
		/// </summary>
		private void WriteInt32(int value)
		{
			ioBuffer.Add((byte)value);
			ioBuffer.Add((byte)(value >> 8));
			ioBuffer.Add((byte)(value >> 16));
			ioBuffer.Add((byte)(value >> 24));
		}

		private void WriteInt64(long value)
		{
			ioBuffer.Add((byte)value);
			ioBuffer.Add((byte)(value >> 8));
			ioBuffer.Add((byte)(value >> 16));
			ioBuffer.Add((byte)(value >> 24));
			ioBuffer.Add((byte)(value >> 32));
			ioBuffer.Add((byte)(value >> 40));
			ioBuffer.Add((byte)(value >> 48));
			ioBuffer.Add((byte)(value >> 56));
		}

		private static uint Zig(int value)
		{
			// For a negative value, value >> 31 is all ones, so the XOR inverts the shifted bits:
			// -2 gives (-4) ^ (-1) = 3.
			return (uint)((value << 1) ^ (value >> 31));
		}

		private static ulong Zig(long value)
		{
			return (ulong)((value << 1) ^ (value >> 63));
		}
	}
}
