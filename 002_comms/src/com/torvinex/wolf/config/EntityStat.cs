/*
 * A named stat with a numeric value, a text value and child stats of the same type. Stats
 * therefore form a tree, read and written recursively through ReadObjects and Write.
 */
using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class EntityStat : RakshaItem {

		// Members
		public string name = "";
		public float value;
		public string textValue = "";
		public EntityStat[] subStats = new EntityStat[0];

		public EntityStat()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: name
				case 1: {
					this.name = _input.ReadString();
					break;
				}
				// field: value
				case 2: {
					this.value = _input.ReadFloat();
					break;
				}
				// field: textValue
				case 3: {
					this.textValue = _input.ReadString();
					break;
				}
				// field: subStats
				case 4: {
					// ReadObjects builds one EntityStat per entry, each parsed by this same
					// ReadKey, so the nesting depth follows the data.
					this.subStats = (EntityStat[])_input.ReadObjects(typeof(EntityStat));
					break;
				}
				default: {
					// Read the value and do nothing with it.
					_input.Skip();
					break;
				}
			} // switch
		}

		public override void Write(ProtoOutput _output)
		{
			if (!string.IsNullOrEmpty(this.name)) {
				_output.Write(1, this.name);
			}
			if (this.value != 0) {
				_output.Write(2, this.value);
			}
			if (!string.IsNullOrEmpty(this.textValue)) {
				_output.Write(3, this.textValue);
			}
			// A null or empty subStats writes nothing, and reading that back leaves the
			// initializer's empty array.
			if (this.subStats != null && this.subStats.Length > 0) {
				_output.Write(4, this.subStats);
			}
		}
	}
}
