/*
 * Pairs a string id at key 1 with an int size at key 2. ReadKey assigns whichever key arrives and
 * skips the rest, and Write emits each key only when it differs from its default.
 */
using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class AssetPoolConfig : RakshaItem {

		// Members
		public string id = "";
		public int size;

		public AssetPoolConfig()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: id
				case 1: {
					this.id = _input.ReadString();
					break;
				}
				// field: size
				case 2: {
					this.size = _input.ReadInt();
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
			// For example, id "" with size 3 writes key 2 alone; IsNullOrEmpty also skips a null
			// id.
			if (!string.IsNullOrEmpty(this.id)) {
				_output.Write(1, this.id);
			}
			if (this.size != 0) {
				_output.Write(2, this.size);
			}
		}
	}
}
