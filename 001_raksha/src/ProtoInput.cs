/*
 * Decodes protocol-buffer-style wire data from one byte array held in memory, tracking a read
 * position, the count of bytes left and the end of the current sub-message. ReadFieldHeader sets
 * fieldNumber and wireType for the next field, and the typed Read methods then decode that field's
 * value according to wireType. Nested messages and groups are entered with StartSubItem, which
 * narrows or marks the read limit, and left with EndSubItem, which checks the limit was met and
 * restores the outer one. Repeated fields are collected by peeking at the following tag, using
 * per-reader array buffers that are reused between calls. The static FromBytes and FromStream
 * build a reader and drive a ProtoItem's Read loop.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace raksha {

public class ProtoInput {
	/// <summary>
	/// This is the starting length of every reusable list buffer below, and each buffer grows by
	/// bufferGrowMultiplier, giving 16, 64, 256 and so on.
	/// </summary>
	private const uint INITIAL_BUFFER_SIZE = 16;
	public readonly RakshaRoot Root;

	// input.  available is the number of bytes left to read in ioBuffer.
	private byte[] ioBuffer;
	/// <summary>
	/// This is the index of the next unread byte in ioBuffer, and every read that advances it
	/// lowers available by the same amount.
	/// </summary>
	private int position;
	private int available;
	/// <summary>
	/// This is the absolute position where the current length-delimited sub-message ends, and
	/// Int32.MaxValue means there is no enclosing limit. ReadFieldHeader and TryReadListItem stop
	/// here.
	/// </summary>
	private int blockEnd;
	private int bufferGrowMultiplier = 4;

	// input fields
	public bool internStrings;
	/// <summary>
	/// These hold the field number and wire type of the most recent header, and the typed Read
	/// methods and Skip decode according to wireType.
	/// </summary>
	public int fieldNumber;
	public WireType wireType;

	// some reusable array buffers to be resized as needed
	int[] bufferInts = new int[INITIAL_BUFFER_SIZE];
	uint[] bufferUints = new uint[INITIAL_BUFFER_SIZE];
	long[] bufferLongs = new long[INITIAL_BUFFER_SIZE];
	ulong[] bufferUlongs = new ulong[INITIAL_BUFFER_SIZE];
	float[] bufferFloats = new float[INITIAL_BUFFER_SIZE];
	double[] bufferDoubles = new double[INITIAL_BUFFER_SIZE];
	string[] bufferStrings = new string[INITIAL_BUFFER_SIZE];
	bool[] bufferBools = new bool[INITIAL_BUFFER_SIZE];

	/// <summary>
	/// The dictionary is created on the first interned string and maps each distinct text to the
	/// first instance read, so repeated strings share one object per reader.
	/// </summary>
	Dictionary<string, string> stringInterner;
	const long Int64Msb = (1L << 63);
	const int Int32Msb = 1 << 31;

	/// <summary>
	/// Reading starts at index 0 with the whole array available and no block limit. The array
	/// reference is kept rather than copied, and a null root falls back to RakshaItem.DefaultRoot.
	/// </summary>
	public ProtoInput(byte[] bytes, RakshaRoot root) {
		this.Root = root ?? RakshaItem.DefaultRoot;
		this.ioBuffer = bytes;
		this.available = ioBuffer.Length;
		this.blockEnd = Int32.MaxValue;
		this.wireType = WireType.None;
	}

	static readonly Type DerivedRakshaType = typeof(DerivedRakshaItem);

	static readonly UTF8Encoding encoding = new UTF8Encoding();

	/// <summary>
	/// The result is cast with as, so a type that is not a T comes back as null.
	/// </summary>
	public static T FromBytes<T> (byte[] bytes, RakshaRoot root = null) where T : ProtoItem {
		return FromBytes(bytes, typeof(T), root) as T;
	}

	/// <summary>
	/// Reads an item of the given type from the bytes. Types derived from DerivedRakshaItem are created
	/// through their static ReadAndCreate method if they have one; otherwise the type is created via its
	/// empty constructor and read field by field.
	/// </summary>
	public static ProtoItem FromBytes(byte[] bytes, Type type, RakshaRoot root) {
		var reader = new ProtoInput(bytes, root);
		ProtoItem result = null;

		// try to create via reflection and static method
		if (DerivedRakshaType.IsAssignableFrom(type)) {
			// This looks up a public method by name. The Invoke below passes null as the target,
			// so the method must be static and take the reader as its only argument.
			var method = type.GetMethod("ReadAndCreate");
			if (method != null) {
				// A result that is not a RakshaItem becomes null through the as cast, which sends
				// control to the fallback below.
				result = method.Invoke(null, new object[]{reader}) as RakshaItem;
			}
		}

		// if we failed, try empty constructor and ReadKey loop
		if (result == null) {
			// The type needs a public parameterless constructor and must derive from ProtoItem;
			// otherwise the as cast yields null and the next line throws.
			result = Activator.CreateInstance(type) as ProtoItem;
			result.Read(reader);
		}

		return result;
	}

	public static T FromStream<T>(Stream stream, RakshaRoot root = null) where T : ProtoItem {
		// The whole stream is buffered in memory first, because the reader works on a single
		// array.
		var data = StreamToBytes(stream);
		return FromBytes<T>(data, root);
	}

	/// <summary>
	/// Returns the next field number, or 0 when the current block is used up, the input is
	/// exhausted or an end-group marker is reached, so callers loop until they get 0.
	/// </summary>
	public int ReadFieldHeader () {
		// Once wireType is EndGroup, this keeps returning 0 until something resets wireType, which
		// is why Skip and EndSubItem set it to None.
		if (this.blockEnd <= this.position || this.wireType == WireType.EndGroup) {
			return 0;
		}

		uint tag;
		if (this.TryReadUInt32Varint(out tag)) {
			// The low three bits of the tag give the wire type and the rest give the field number;
			// for example, tag 0x1A gives wire type 2 and field 3.
			this.wireType = (WireType)(tag & 7);
			this.fieldNumber = (int)(tag >> 3);
			// Field 0 is never valid, so any tag below 8 that was actually read is rejected.
			if (this.fieldNumber < 1) {
				throw new Exception("Invalid field in source data: " + this.fieldNumber);
			}
		} else {
			// When no data is left, the header state is cleared so that the caller sees 0.
			this.wireType = WireType.None;
			this.fieldNumber = 0;
		}

		if (this.wireType == WireType.EndGroup) {
			return 0;
		}
		else {
			return this.fieldNumber;
		}
	}

	/// <summary>
	/// This asks Hint for SignedVarint, so a header whose wire type equals the low three bits of
	/// SignedVarint is decoded by ReadInt with zigzag.
	/// </summary>
	public int ReadIntZ() {
		this.Hint(WireType.SignedVarint);
		return this.ReadInt();
	}

	/// <summary>
	/// Decodes the current field as an int from any of the four integer encodings, and a header
	/// must already have been read.
	/// </summary>
	public int ReadInt() {
		int result;
		switch (this.wireType) {
			case WireType.Varint:
				// Passing true for trimNegative lets a negative int written as a ten-byte varint
				// decode instead of overflowing.
				result = (int)this.ReadUInt32Varint(true);
				break;
			case WireType.Fixed32:
				if (this.available < 4) {
					throw EoF(4);
				}
				available -= 4;
				// The bytes are little-endian, so 01 00 00 80 gives 0x80000001, which is a
				// negative int.
				result = this.ioBuffer[this.position++]
				| (this.ioBuffer[this.position++] << 8)
				| (this.ioBuffer[this.position++] << 16)
				| (this.ioBuffer[this.position++] << 24);
				break;
			case WireType.Fixed64:
				long l = this.ReadLong();
				// Because of checked, a 64-bit value outside the int range throws
				// OverflowException instead of being truncated.
				result = checked((int)l);
				break;
			case WireType.SignedVarint:
				result = Zag(this.ReadUInt32Varint(true));
				break;
			default:
				throw this.CreateWireTypeException();
		}
		return result;
	}

	/// <summary>
	/// Only upgrades the wire type: the current one changes when it equals the requested one's low
	/// three bits, and otherwise it is left alone so the normal switch applies.
	/// </summary>
	void Hint(WireType wireType) {
		if (this.wireType == wireType) {
			return;
		}
		if (((WireType)7 & wireType) == this.wireType) {
			this.wireType = wireType;
		}
	}

	public long ReadLongZ() {
		this.Hint(WireType.SignedVarint);
		return this.ReadLong();
	}

	public long ReadLong() {
		long result;
		switch (this.wireType) {
			case WireType.Varint:
				result = (long)this.ReadUInt64Varint();
				break;
			case WireType.Fixed32:
				// ReadInt sign-extends the fixed four bytes, so 0xFFFFFFFF reads as -1.
				result = this.ReadInt();
				break;
			case WireType.Fixed64:
				if (this.available < 8) {
					throw EoF(8);
				}
				this.available -= 8;
				// Byte 0 is the least significant, and each byte is cast to long before shifting
				// so that shifts of 32 and more keep their bits.
				result = this.ioBuffer[this.position++]
				| ((long)this.ioBuffer[this.position++] << 8)
				| ((long)this.ioBuffer[this.position++] << 16)
				| ((long)this.ioBuffer[this.position++] << 24)
				| ((long)this.ioBuffer[this.position++] << 32)
				| ((long)this.ioBuffer[this.position++] << 40)
				| ((long)this.ioBuffer[this.position++] << 48)
				| ((long)this.ioBuffer[this.position++] << 56);
				break;
			case WireType.SignedVarint:
				result = Zag(this.ReadUInt64Varint());
				break;
			default:
				throw this.CreateWireTypeException();
		}
		return result;
	}

	/// <summary>
	/// This is the unsigned counterpart of ReadLong, and it has no zigzag case, so a SignedVarint
	/// header throws.
	/// </summary>
	public ulong ReadUlong() {
		ulong result;
		switch (this.wireType) {
			case WireType.Varint:
				result = this.ReadUInt64Varint();
				break;
			case WireType.Fixed32:
				// ReadUint zero-extends, so 0xFFFFFFFF reads as 4294967295.
				result = this.ReadUint();
				break;
			case WireType.Fixed64:
				if (this.available < 8) {
					throw EoF(8);
				}
				this.available -= 8;
				result = this.ioBuffer[this.position++]
				| ((ulong)this.ioBuffer[this.position++] << 8)
				| ((ulong)this.ioBuffer[this.position++] << 16)
				| ((ulong)this.ioBuffer[this.position++] << 24)
				| ((ulong)this.ioBuffer[this.position++] << 32)
				| ((ulong)this.ioBuffer[this.position++] << 40)
				| ((ulong)this.ioBuffer[this.position++] << 48)
				| ((ulong)this.ioBuffer[this.position++] << 56);
				break;
			default:
				throw this.CreateWireTypeException();
		}
		return result;
	}

	public uint ReadUint() {
		uint result;
		switch (this.wireType) {
			case WireType.Varint:
				// Passing false means a ten-byte negative varint is not trimmed and overflows.
				result = this.ReadUInt32Varint(false);
				break;
			case WireType.Fixed32:
				if (this.available < 4) {
					throw EoF(4);
				}
				available -= 4;
				// The top byte is shifted as a uint, so bit 31 is set without going through int
				// arithmetic.
				result = (uint)(this.ioBuffer[this.position++]
				| (this.ioBuffer[this.position++] << 8)
				| (this.ioBuffer[this.position++] << 16))
				| ((uint)this.ioBuffer[this.position++] << 24);
				break;
			case WireType.Fixed64:
				ulong ul = this.ReadUlong();
				// Values above uint.MaxValue throw OverflowException.
				result = checked((uint)ul);
				break;
			default:
				throw this.CreateWireTypeException();
		}
		return result;
	}

	/// <summary>
	/// The position moves only after a successful decode, and running out of data is an error here,
	/// unlike in TryReadUInt32Varint.
	/// </summary>
	uint ReadUInt32Varint(bool trimNegative) {
		uint result;
		int bytes = TryReadUInt32VarintWithoutMoving(trimNegative, out result);
		if (bytes > 0) {
			this.position += bytes;
			this.available -= bytes;
			return result;
		}
		throw EoF();
	}

	/// <summary>
	/// This is used for headers, where having no data simply means the end of input and gives
	/// false.
	/// </summary>
	bool TryReadUInt32Varint(out uint value) {
		int bytes = TryReadUInt32VarintWithoutMoving(false, out value);
		if (bytes > 0) {
			this.position += bytes;
			this.available -= bytes;
			return true;
		}
		return false;
	}

	//Valid return values (literally numbered between 1 and 10, huzzah)
	//1-10: It was a success, and that's how many bytes were read. (value was set)
	//0: No value was read; the buffer is out of data (value will be 0)
	//an OverflowException is thrown if the field spans past Int32 / UInt32 boundaries
	internal int TryReadUInt32VarintWithoutMoving(bool trimNegative, out uint value) {
		// Decodes from position without moving it, so TryReadListItem can peek at a tag and leave
		// it unread.
		if (available == 0) {
			value = 0;
			return 0;
		}

		int i = this.position;
		// move around a little
		value = this.ioBuffer[i++];
		// Each byte carries 7 bits, lowest group first, and a clear top bit ends the number; for
		// example, bytes AC 02 give 0x2C | (2 << 7) = 300.
		if ((value & 0x80) == 0) {
			return 1;
		}
		value = value & 0x7f;

		// available is checked before each following byte, so a truncated varint throws
		// end-of-stream instead of indexing past the data.
		if (available == 1) {
			throw EoF(2);
		}
		uint b = this.ioBuffer[i++];
		value |= (b & 0x7f) << 7;
		if ((b & 0x80) == 0) {
			return 2;
		}
				
		if (available == 2) {
			throw EoF(3);
		}
		b = this.ioBuffer[i++];
		value |= (b & 0x7f) << 14;
		if ((b & 0x80) == 0) {
			return 3;
		}
				
		if (available == 3) {
			throw EoF(4);
		}
		b = this.ioBuffer[i++];
		value |= (b & 0x7f) << 21;
		if ((b & 0x80) == 0) {
			return 4;
		}

		// 5th byte (i.e. >= 2^28)
		if (available == 4) {
			throw EoF(5);
		}
		// The fifth byte can add only its low 4 bits, so any of its upper 4 bits being set means
		// the value needs more than 32 bits.
		b = this.ioBuffer[i];
		value |= b << 28;
		if ((b & 0xf0) == 0) {
			return 5;
		}
		// An int sign-extended to 64 bits takes ten bytes: a fifth byte with its upper nibble set,
		// four 0xFF, then 0x01. For -1 the first five bytes already give 0xFFFFFFFF, so the last
		// five are checked and counted but add nothing.
		if (trimNegative && (b & 0xf0) == 0xf0 && available >= 10) {
			if (this.ioBuffer[++i] == 0xff) {
				if (this.ioBuffer[++i] == 0xff) {
					if (this.ioBuffer[++i] == 0xff) {
						if (this.ioBuffer[++i] == 0xff) {
							if (this.ioBuffer[++i] == 0x01) {
								return 10;
							}
						}
					}
				}
			}
		}
		throw new OverflowException();
	}

	ulong ReadUInt64Varint() {
		ulong result;
		int bytes = this.TryReadUInt64VarintWithoutMoving(out result);
		if (bytes > 0) {
			this.position += bytes;
			this.available -= bytes;
			return result;
		}
		throw EoF();
	}

	//Valid return values (literally numbered between 1 and 10, huzzah)
	//1-10: It was a success, and that's how many bytes were read. (value was set)
	//0: No value was read; the buffer is out of data (value will be 0)
	//an OverflowException is thrown if the field spans past ulong boundaries
	int TryReadUInt64VarintWithoutMoving(out ulong value) {
		// Uses the same scheme as the 32-bit decoder, but with up to ten bytes of 7 bits each.
		if (available == 0) {
			value = 0;
			return 0;
		}

		int i = this.position;
		// move around a little
		value = this.ioBuffer[i++];
		if ((value & 0x80) == 0) {
			return 1;
		}
		value = value & 0x7f;
				
		if (this.available == 1) {
			throw EoF();
		}
		ulong b = this.ioBuffer[i++];
		value |= (b & 0x7f) << 7;
		if ((b & 0x80) == 0) {
			return 2;
		}
				
		if (this.available == 2) {
			throw EoF();
		}
		b = this.ioBuffer[i++];
		value |= (b & 0x7f) << 14;
		if ((b & 0x80) == 0) {
			return 3;
		}
				
		if (this.available == 3) {
			throw EoF();
		}
		b = this.ioBuffer[i++];
		value |= (b & 0x7f) << 21;
		if ((b & 0x80) == 0) {
			return 4;
		}
				
		if (this.available == 4) {
			throw EoF();
		}
		b = this.ioBuffer[i++];
		value |= (b & 0x7f) << 28;
		if ((b & 0x80) == 0) {
			return 5;
		}
				
		if (this.available == 5) {
			throw EoF();
		}
		b = this.ioBuffer[i++];
		value |= (b & 0x7f) << 35;
		if ((b & 0x80) == 0) {
			return 6;
		}
				
		if (this.available == 6) {
			throw EoF();
		}
		b = this.ioBuffer[i++];
		value |= (b & 0x7f) << 42;
		if ((b & 0x80) == 0) {
			return 7;
		}
				
		if (this.available == 7) {
			throw EoF();
		}
		b = this.ioBuffer[i++];
		value |= (b & 0x7f) << 49;
		if ((b & 0x80) == 0) {
			return 8;
		}
				
		if (this.available == 8) {
			throw EoF();
		}
		b = this.ioBuffer[i++];
		value |= (b & 0x7f) << 56;
		if ((b & 0x80) == 0) {
			return 9;
		}
				
		if (available == 9) {
			throw EoF();
		}
		// The tenth byte supplies only bit 63, so any value above 1 in it overflows.
		b = this.ioBuffer[i];
		value |= b << 63;
		
		if ((b & ~(ulong)1) == 0) {
			return 10;
		}
		throw new OverflowException();
    }	

	/// <summary>
	/// A Fixed32 field's bits are reinterpreted as an IEEE single through BitConverter, while a
	/// Fixed64 field is read as a double and narrowed, which can lose precision.
	/// </summary>
	public float ReadFloat() {
		float result;
		switch (this.wireType) {
			case WireType.Fixed32:
				int i = this.ReadInt();
				result = BitConverter.ToSingle(BitConverter.GetBytes(i),0);
				break;
			case WireType.Fixed64:
				double d = this.ReadDouble();
				float f = (float)d;
				result = f;
				break;
			default:
				throw this.CreateWireTypeException();
		}
		return result;
	}

	public double ReadDouble() {
		double result;
		switch (this.wireType) {
			case WireType.Fixed32:
				// A Fixed32 field holds a float, which widens exactly to double.
				result = this.ReadFloat();
				break;
			case WireType.Fixed64:
				long l = this.ReadLong();
				result = BitConverter.ToDouble(BitConverter.GetBytes(l), 0);
				break;
			default:
				throw this.CreateWireTypeException();
		}
		return result;
	}

	/// <summary>
	/// Goes through ReadUint, so any integer encoding works, but only 0 and 1 are accepted.
	/// </summary>
	public bool ReadBool() {
		bool result;
		switch (this.ReadUint()) {
			case 0:
				result = false;
				break;
			case 1:
				result = true;
				break;
			default:
				throw new Exception("Unexpected boolean value");
		}
		return result;
	}

	/// <summary>
	/// Moves past the current field's value without decoding it, choosing how far from wireType.
	/// </summary>
	public void Skip() {
		switch (this.wireType) {
			case WireType.Fixed32:
				if (this.available < 4) {
					throw EoF(4);
				}
					available -= 4;
				this.position += 4;
				return;
			case WireType.Fixed64:
				if (this.available < 8) {
					throw EoF(8);
				}
				this.available -= 8;
				this.position += 8;
				return;
			case WireType.String:
				// The length is read as a uint and cast to int, so 2^31 or more turns negative and
				// is rejected.
				int len = (int)this.ReadUInt32Varint(false);
				if (len < 0) {
					throw new InvalidOperationException();
				}
				if (len > this.available) {
					throw EoF(len);
				}
				else {
					this.available -= len;
					this.position += len;
				}
				return;
			case WireType.Varint:
				// The value is decoded and thrown away, since the 64-bit decoder accepts any
				// varint up to ten bytes.
				this.ReadUInt64Varint();
				break;
			case WireType.StartGroup:
				// this is what a ReadObject() does
				int field = this.fieldNumber;
				// Skips each nested field, recursing into nested groups, until ReadFieldHeader
				// returns 0 at an end-group marker.
				while (this.ReadFieldHeader() > 0) {
					this.Skip();
				}
				// ReadFieldHeader() changes wiretype so wiretype will be EndGroup
				// skip the corresponding group element and pop previous state
				if (this.wireType == WireType.EndGroup && this.fieldNumber == field) {
					// wireType is reset from EndGroup here, because otherwise every later
					// ReadFieldHeader would return 0 at once.
					this.wireType = WireType.None;
					return;
				}
				throw this.CreateWireTypeException();
			case WireType.None:
			default:
				throw this.CreateWireTypeException();
		}
	}

	public string ReadString() {
		if (this.wireType == WireType.String) {
			int len = (int)this.ReadUInt32Varint(false);
			// A zero length returns early without touching the buffer.
			if (len == 0)
				return string.Empty;

			// The length is checked against the bytes left before decoding, and a length that
			// wrapped negative also fails here.
			int available = this.available;
			if (len < 0 || available < len) {
				throw EoF(len);
			}

			// The text is decoded as UTF-8 straight from ioBuffer, and position and available move
			// only afterwards.
			string value = encoding.GetString(this.ioBuffer, this.position, len);
			if (this.internStrings) {
				value = this.Intern(value);
			}

			this.available -= len;
			this.position += len;
			return value;
		}
		throw this.CreateWireTypeException();
	}

	/// <summary>
	/// Returns the first stored instance equal to value and stores value when it is new, while null
	/// and empty strings pass through without being stored.
	/// </summary>
	string Intern(string value) {
		if (value == null) {
			return null;
		}
		if (value.Length == 0) {
			return string.Empty;
		}
		if (this.stringInterner == null) {
			this.stringInterner = new Dictionary<string, string>();
			this.stringInterner.Add(value, value);
		}
		else {
			string str;
			if (this.stringInterner.TryGetValue(value, out str)) {
				value = str;
			}
			else {
				this.stringInterner.Add(value, value);
			}
		}
		return value;
	}

	/// <summary>
	/// Enters the sub-item, lets a new instance read its own fields until ReadFieldHeader returns
	/// 0, then checks the end and restores the outer block.
	/// </summary>
	public object ReadObject(Type type) {
		var tok = this.StartSubItem();
		var instance = (ProtoItem)Activator.CreateInstance(type);
		instance.Read(this);
		this.EndSubItem(tok);
		return instance;
	}

	/// <summary>
	/// Does the same as the method above, but fills an existing instance.
	/// </summary>
	public void ReadObject(ProtoItem o) {
		var tok = this.StartSubItem();
		o.Read(this);
		this.EndSubItem(tok);
	}

	/// <summary>
	/// Holds what EndSubItem needs: the outer blockEnd for a length-delimited item or the negated
	/// field number for a group, so the sign tells the two apart.
	/// </summary>
	public struct SubItemToken {
		internal readonly int lastEnd;
		internal SubItemToken(int value) {
			this.lastEnd = value;
		}
	}

	/// <summary>
	/// The first element's header has already been read, and more elements are taken while the next
	/// tag has the same field number. Each element keeps the wire type left by the first one,
	/// because TryReadListItem does not update it.
	/// </summary>
	public int[] ReadIntsZ() {
		// no preallocation
		this.bufferInts[0] = this.ReadIntZ();
		int i = 1;
		while (this.TryReadListItem()) {
			if (this.bufferInts.Length <= i) {
				// The buffer grows by a factor of 4, so a 17th element turns 16 slots into 64.
				Array.Resize(ref this.bufferInts, this.bufferInts.Length * this.bufferGrowMultiplier);
			}
			this.bufferInts[i++] = this.ReadIntZ();
		}
		// Only the filled part is copied out, because the next call reuses the buffer.
		var result = new int[i];
		Array.Copy(this.bufferInts, result, i);
		return result;
	}

	public uint[] ReadUints() {
		// no preallocation
		this.bufferUints[0] = this.ReadUint();
		int i = 1;
		while (this.TryReadListItem()) {
			if (this.bufferUints.Length <= i) {
				Array.Resize(ref this.bufferUints, this.bufferUints.Length * this.bufferGrowMultiplier);
			}
			this.bufferUints[i++] = this.ReadUint();
		}
		var result = new uint[i];
		Array.Copy(this.bufferUints, result, i);
		return result;
	}

	public float[] ReadFloats() {
		// no preallocation
		this.bufferFloats[0] = this.ReadFloat();
		int i = 1;
		while (this.TryReadListItem()) {
			if (this.bufferFloats.Length <= i) {
				Array.Resize(ref this.bufferFloats, this.bufferFloats.Length * this.bufferGrowMultiplier);
			}
			this.bufferFloats[i++] = this.ReadFloat();
		}
		var result = new float[i];
		Array.Copy(this.bufferFloats, result, i);
		return result;
	}

	public string[] ReadStrings() {
		// no preallocation
		int i = 1;
		// Strings follow the same pattern as ReadIntsZ.
		this.bufferStrings[0] = this.ReadString();
		while (this.TryReadListItem()) {
			if (this.bufferStrings.Length <= i) {
				Array.Resize(ref this.bufferStrings, this.bufferStrings.Length * this.bufferGrowMultiplier);
			}
			this.bufferStrings[i++] = this.ReadString();
		}
		var result = new string[i];
		Array.Copy(this.bufferStrings, result, i);
		return result;
	}

	public object ReadObjects(Type type) {
		var bufferObjects = new List<object>();
		// The outer field number and wire type are saved here and restored after each element,
		// because reading a sub-item leaves the last inner header in them. TryReadListItem
		// compares against fieldNumber, and StartSubItem needs the outer wire type.
		int field = this.fieldNumber;
		WireType wire = this.wireType;

		do {
			bufferObjects.Add(this.ReadObject(type));
			this.fieldNumber = field;
			this.wireType = wire;
		} while (this.TryReadListItem());

		var count = bufferObjects.Count;
		// This builds an array of the requested element type, and the cast to object[] needs a
		// reference type.
		object[] values = (object[])Array.CreateInstance(type, count);
		for (int i = count - 1; i >= 0; --i) {
			values[i] = bufferObjects[i];
		}
		return values;
	}

	/// <summary>
	/// Runs the same loop, but each element comes from the supplied reader function instead of
	/// ReadObject.
	/// </summary>
	public object ReadObjects(Type type, Func<ProtoInput, object> reader) {
		var bufferObjects = new List<object>();
		int field = this.fieldNumber;
		WireType wire = this.wireType;

		do {
			bufferObjects.Add(reader(this));
			this.fieldNumber = field;
			this.wireType = wire;
		} while (this.TryReadListItem());

		var count = bufferObjects.Count;
		var values = (object[])Array.CreateInstance(type, count);
		for (int i = count - 1; i >= 0; --i) {
			values[i] = bufferObjects[i];
		}
		return values;
	}

	/// <summary>
	/// Stops at the block end; otherwise peeks at the next tag and consumes it only when its field
	/// number matches, leaving any other tag for ReadFieldHeader.
	/// </summary>
	bool TryReadListItem() {
		if (this.position >= this.blockEnd) {
			return false;
		}
		uint tag;
		int processed = TryReadUInt32VarintWithoutMoving(false, out tag);
		if (processed > 0 && (tag >> 3) == this.fieldNumber) {
			this.position += processed;
			this.available -= processed;
			return true;
		}
		return false;
	}

	/// <summary>
	/// A group is marked by its negated field number and set to None so that inner headers get
	/// read. A length-delimited item narrows blockEnd to its payload, so a length of 5 read with
	/// position left at 10 gives blockEnd 15. Any other wire type is allowed only at position 0.
	/// </summary>
	SubItemToken StartSubItem() {
		switch (this.wireType) {
			case WireType.StartGroup:
				this.wireType = WireType.None;
				return new SubItemToken(-this.fieldNumber);
			case WireType.String:
				int len = (int)this.ReadUInt32Varint(false);				
				if (len < 0) {
					throw new InvalidOperationException();
				}
				if (len > this.available) {
					throw EoF(len);
				}
				int outerBlockEnd = this.blockEnd;
				this.blockEnd = this.position + len;
				return new SubItemToken(outerBlockEnd);
			default:
				if (this.position == 0) {
					return new SubItemToken(this.blockEnd);
				}
				throw this.CreateWireTypeException();
		}
	}

	/// <summary>
	/// Must get the token from the matching StartSubItem.
	/// </summary>
	void EndSubItem(SubItemToken token) {
		int value = token.lastEnd;
		// A group ends only on its own end-group marker, and a non-negative token or a different
		// field number means the nesting does not match.
		if (this.wireType == WireType.EndGroup) {
			if (value >= 0) {
				throw new ArgumentException("token");
			}
			if (-value != this.fieldNumber) {
				throw new ArgumentException("Wrong group was ended");
			}
			wireType = WireType.None;
			return;
		}
		// For a length-delimited item, position must not pass the outer end and must equal the
		// inner end unless there was no limit; after that the outer end is restored.
		if (value < this.position) {
			throw new ArgumentException("Sub-message not read entirely value=" + value + " ioIndex=" + position + " header: " + ReadFieldHeader());
		}
		if (this.blockEnd != this.position && this.blockEnd != Int32.MaxValue) {
			throw new ArgumentException("Sub-message not read correctly");
		}
		this.blockEnd = value;
	}

	/// <summary>
	/// Holds a snapshot of the reader's cursor state together with the token from StartSubItem.
	/// </summary>
	public struct CheckpointItem {
		public int fieldNumber;
		public int position;
		public int available;
		public int blockEnd;
		public int depth;
		public WireType wireType;
		public SubItemToken token;
	}

	/// <summary>
	/// Saves the state before the sub-item is entered, so restoring rewinds to before its length
	/// prefix with the header's wire type, and the same item can be entered again.
	/// </summary>
	public CheckpointItem StartCheckPoint() {
		var cp = new CheckpointItem() { 
			fieldNumber = this.fieldNumber, 
			available = available, 
			blockEnd = blockEnd, 
			position = position,
			wireType = wireType
		};
		cp.token = this.StartSubItem();
		return cp;
	}

	/// <summary>
	/// Puts back the cursor fields saved by StartCheckPoint, which undoes any reads made since
	/// then, including a narrowed blockEnd.
	/// </summary>
	public void RestoreCheckpoint(CheckpointItem checkpoint) {
		// restore fields.
		this.available = checkpoint.available;
		this.blockEnd = checkpoint.blockEnd;
		this.position = checkpoint.position;
		this.fieldNumber = checkpoint.fieldNumber;
		this.wireType = checkpoint.wireType;
	}

	/// <summary>
	/// Zigzag decoding maps even inputs to non-negative values and odd inputs to negative ones, so
	/// 4 gives 2 and 3 gives -2. The mask clears the sign bit that the arithmetic shift copies in.
	/// </summary>
	static int Zag(uint ziggedValue) {
		int value = (int)ziggedValue;
		return (-(value & 0x01)) ^ ((value >> 1) & ~(1 << 31));
	}

	/// <summary>
	/// This is the 64-bit form of the same decoding.
	/// </summary>
	static long Zag(ulong ziggedValue) {
		long value = (long)ziggedValue;
		return (-(value & 0x01L)) ^ ((value >> 1) & ~(1L << 63));
	}

	static EndOfStreamException EoF(int count = 0) {
		return new EndOfStreamException();
	}

	Exception CreateWireTypeException() {
		return new Exception("bad wire");
	}

	/// <summary>
	/// Reads the stream from its current position to its end into a single array.
	/// </summary>
	public static byte[] StreamToBytes (Stream stream) {
		int r;
		int index = 0;
		byte[] bytes;
		// A seekable stream is read into an array sized to its full Length, looping because Read
		// can return fewer bytes than were asked for.
		if (stream.CanSeek) {
			bytes = new byte[stream.Length];
			int jump = bytes.Length;
			while ((r = stream.Read(bytes, index, jump - index)) > 0) {
				index += r;
			}
		} else {
			// Otherwise a 4096-byte buffer is filled, and when it is full one byte is probed to
			// decide whether to grow, so a stream of exactly 4096 bytes needs no growth.
			byte[] buffer = new byte[4096];
			int max = 0;
			while ((r = stream.Read(buffer, max, buffer.Length-max)) > 0) {
				max += r;
				if (max == buffer.Length) {
					int nextByte = stream.ReadByte();
					if (nextByte != -1) {
						// Doubling keeps the probed byte: 5000 bytes fill 4096, the buffer grows
						// to 8192 with the probe at index 4096, and the remaining 903 bytes are
						// then read.
						byte[] dest = new byte[buffer.Length * 2];
						Buffer.BlockCopy(buffer, 0, dest, 0, buffer.Length);
						Buffer.SetByte(dest, max, (byte)nextByte);
						buffer = dest;
						max++;
					}
				}
			}
			// The result is trimmed to the bytes read, unless the buffer came out exactly full.
			if (buffer.Length != max) {
				bytes = new byte[max];
				Buffer.BlockCopy(buffer, 0, bytes, 0, max);
			} else {
				bytes = buffer;
			}
		}
		return bytes;
	}
} // ProtoInput
} // raksha
