using System;
using raksha;

namespace com.torvinex.wolf.config
{
	/// <summary>
	/// Holds an id, two flags and a text string. Each is written only when it differs from its
	/// default, so the stream carries just the fields that are set.
	/// </summary>
	public class Yodo1Config : RakshaItem {

		// Members
		public string id = "";
		public bool AllEnable;
		public bool isText1Show;
		public string Text1 = "";

		public Yodo1Config()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: id
				case 1: {
					this.id = _input.ReadString();
					break;
				}
				// field: AllEnable
				case 2: {
					this.AllEnable = _input.ReadBool();
					break;
				}
				// field: isText1Show
				case 3: {
					this.isText1Show = _input.ReadBool();
					break;
				}
				// field: Text1
				case 4: {
					this.Text1 = _input.ReadString();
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
			// false flags are omitted; the reader assigns only on keys it sees, so an absent key
			// leaves the flag false.
			if (this.AllEnable) {
				_output.Write(2, this.AllEnable);
			}
			if (this.isText1Show) {
				_output.Write(3, this.isText1Show);
			}
			// An empty or null Text1 is skipped, and it reads back as the empty-string default.
			if (!string.IsNullOrEmpty(this.Text1)) {
				_output.Write(4, this.Text1);
			}
		}
	}
}
