/*
 * World event tying an EntityEventType to an optional EntitySelector, read and written after the
 * WorldEvent base fields.
 */
using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class WorldEntityEvent : WorldEvent {

		// Members
		public EntityEventType type;
		public EntitySelector selector;

		public WorldEntityEvent()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: type
				case 2: {
					this.type = (EntityEventType)_input.ReadInt();
					break;
				}
				// field: selector
				case 3: {
					this.selector = (EntitySelector)_input.ReadObject(typeof(EntitySelector));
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
			if (this.type != default(EntityEventType)) {
				_output.Write(2, (int)this.type);
			}
			// A null selector is not written, so a reader leaves selector null and users of the
			// event must allow for that.
			if (this.selector != null) {
				_output.Write(3, this.selector);
			}
		}
	}
}
