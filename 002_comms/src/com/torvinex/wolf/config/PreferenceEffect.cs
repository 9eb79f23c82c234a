using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class PreferenceEffect : RakshaItem {

		// Members
		public string[] preferences = new string[0];

		public PreferenceEffect()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: preferences
				case 1: {
					this.preferences = _input.ReadStrings();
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
			_output.Write(1, this.preferences);
		}
	}
}
