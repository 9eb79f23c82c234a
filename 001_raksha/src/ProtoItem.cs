/*
 * Base class for generated message types. Read pulls field headers from a ProtoInput and hands
 * each one to ReadKey, Write emits the fields, and the static helpers forward to ProtoInput and
 * ProtoOutput.
 */
using System;
using System.IO;

namespace raksha {
public abstract class ProtoItem {
	/// <summary>
	/// This function is generated in code and is called from Read() for each field read from the
	/// input. The argument _k is the field number; the wire type of the field is in _input.wireType.
	/// </summary>
	protected abstract void ReadKey(int _k, ProtoInput _input);

	/// <summary>
	/// This method is code-generated for each type and writes the item's fields to the output.
	/// </summary>
	public abstract void Write(ProtoOutput output);

	protected ProtoItem() {
	}

	/// <summary>
	/// Loops until ReadFieldHeader returns 0, at the block end, the end of input or an end-group
	/// marker. ReadKey must consume or skip each field's value, or the next header is read from the
	/// middle of it.
	/// </summary>
	public virtual void Read(ProtoInput input) {
		while(true) {
			int key = input.ReadFieldHeader();
			if (key == 0) {
				break;
			}
			this.ReadKey(key, input);
		}
	}

	public byte[] ToBytes(int estimateByteSize = 128) { 
		return ProtoOutput.ToBytes(this, estimateByteSize);
	}

	public void ToStream(Stream stream, int estimateByteSize = 128) {
		ProtoOutput.ToStream(this, stream, estimateByteSize);
	}

	public static T FromBytes<T> (byte[] bytes, RakshaRoot root = null) where T : ProtoItem {
		return ProtoInput.FromBytes<T>(bytes, root);
	}

	public static ProtoItem FromBytes(byte[] bytes, Type type, RakshaRoot root = null) { 
		return ProtoInput.FromBytes(bytes, type, root);
	}

	public static T FromStream<T>(Stream stream, RakshaRoot root = null) where T : ProtoItem {
		return ProtoInput.FromStream<T>(stream, root);
	}

	/// <summary>
	/// Makes a deep copy of the item by serializing it and deserializing it into a new item.
	/// </summary>
	public virtual ProtoItem DeepCopy() {
		// Copies by a round trip through bytes, using the item's runtime type and the default
		// root.
		return ProtoItem.FromBytes(this.ToBytes(), this.GetType(), null);
	}
}
} // raksha
