/*
 * Reads and writes the three fields this requirement adds to RequirementTemplate, under keys 3 to
 * 5, after the base class's own fields. An empty string or false is not written and reads back as
 * its initializer default.
 */
using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class GlobalRequirement : RequirementTemplate {

		// Members
		public string globalName = "";
		public string requiredValue = "";
		public bool containsAsTag;

		public GlobalRequirement()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: globalName
				case 3: {
					this.globalName = _input.ReadString();
					break;
				}
				// field: requiredValue
				case 4: {
					this.requiredValue = _input.ReadString();
					break;
				}
				// field: containsAsTag
				case 5: {
					this.containsAsTag = _input.ReadBool();
					break;
				}
				// Unmatched keys go to base.ReadKey, so keys 3 to 5 must not clash with any key
				// the base handles.
				default: {
					base.ReadKey(_key, _input);
					break;
				}
			} // switch
		}

		public override void Write(ProtoOutput _output)
		{
			base.Write(_output);
			if (!string.IsNullOrEmpty(this.globalName)) {
				_output.Write(3, this.globalName);
			}
			if (!string.IsNullOrEmpty(this.requiredValue)) {
				_output.Write(4, this.requiredValue);
			}
			if (this.containsAsTag) {
				_output.Write(5, this.containsAsTag);
			}
		}
	}
}
