using System;
using raksha;

namespace com.torvinex.wolf.model
{
	public class StatTO : RakshaItem {

		// Members
		public string id = "";
		public long value;

		public StatTO()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: id
				case 1: {
					this.id = _input.ReadString();
					break;
				}
				// field: value
				case 2: {
					this.value = _input.ReadLong();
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
			if (!string.IsNullOrEmpty(this.id)) {
				_output.Write(1, this.id);
			}
			if (this.value != 0) {
				_output.Write(2, this.value);
			}
		}
	}
}
