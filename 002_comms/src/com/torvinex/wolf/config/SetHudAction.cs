/*
 * An action that sets a HUD type with two flags, canExit and hidden, under keys 2 to 4; other keys
 * belong to BaseAction.
 */
using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class SetHudAction : BaseAction {

		// Members
		public HudType type;
		public bool canExit;
		public bool hidden;

		public SetHudAction()
		{
		}

		/// <summary>
		/// Lets the action be made with a RakshaRoot passed on to BaseAction.
		/// </summary>
		public SetHudAction(RakshaRoot root) : base(root)
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: type
				case 2: {
					this.type = (HudType)_input.ReadInt();
					break;
				}
				// field: canExit
				case 3: {
					this.canExit = _input.ReadBool();
					break;
				}
				// field: hidden
				case 4: {
					this.hidden = _input.ReadBool();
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
			// The default HudType and false flags are omitted and read back as those defaults.
			if (this.type != default(HudType)) {
				_output.Write(2, (int)this.type);
			}
			if (this.canExit) {
				_output.Write(3, this.canExit);
			}
			if (this.hidden) {
				_output.Write(4, this.hidden);
			}
		}
	}
}
