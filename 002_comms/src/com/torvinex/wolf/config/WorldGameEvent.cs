/*
 * World event naming a WorldGameEventType, written under key 2 after the base fields.
 */
using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class WorldGameEvent : WorldEvent {

		// Members
		public WorldGameEventType type;

		public WorldGameEvent()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: type
				case 2: {
					this.type = (WorldGameEventType)_input.ReadInt();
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
			// levelstart is the zero value and the only named member, so for it key 2 is not
			// written and a reader keeps the default.
			if (this.type != default(WorldGameEventType)) {
				_output.Write(2, (int)this.type);
			}
		}
	}
}
