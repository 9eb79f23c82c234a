/*
 * Action holding a variable key, a WorldVariableMode and a float value, read and written after the
 * BaseAction fields.
 */
using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class WorldVariableAction : BaseAction {

		// Members
		public string key = "";
		public WorldVariableMode mode;
		public float value;

		public WorldVariableAction()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: key
				case 2: {
					this.key = _input.ReadString();
					break;
				}
				// field: mode
				case 3: {
					this.mode = (WorldVariableMode)_input.ReadInt();
					break;
				}
				// field: value
				case 4: {
					this.value = _input.ReadFloat();
					break;
				}
				default: {
					base.ReadKey(_key, _input);
					break;
				}
			} // switch
		}

		public override void Write(ProtoOutput _output)
		{
			base.Write(_output);
			if (!string.IsNullOrEmpty(this.key)) {
				_output.Write(2, this.key);
			}
			if (this.mode != default(WorldVariableMode)) {
				_output.Write(3, (int)this.mode);
			}
			// Zero is not written, so a reader keeps value 0; likewise the zero mode set and an
			// empty key are omitted and come back as defaults. A value of -0f compares equal to 0
			// and is dropped too.
			if (this.value != 0) {
				_output.Write(4, this.value);
			}
		}
	}
}
