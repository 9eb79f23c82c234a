using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class EntityTemplateCommon : RakshaItem {

		// Members
		public string name = "";

		public EntityTemplateCommon()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: name
				case 1: {
					this.name = _input.ReadString();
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
		}
	}
}
