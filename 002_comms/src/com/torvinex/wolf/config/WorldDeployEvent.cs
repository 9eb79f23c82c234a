/*
 * World event holding a worldBound flag, an isSpell value of type BooleanOrDontCare and a deploy
 * id, read and written after the WorldEvent base fields.
 */
using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class WorldDeployEvent : WorldEvent {

		// Members
		public bool worldBound;
		public BooleanOrDontCare isSpell;
		public string deployId = "";

		public WorldDeployEvent()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: worldBound
				case 2: {
					this.worldBound = _input.ReadBool();
					break;
				}
				// field: isSpell
				case 3: {
					this.isSpell = (BooleanOrDontCare)_input.ReadInt();
					break;
				}
				// field: deployId
				case 4: {
					this.deployId = _input.ReadString();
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
			// Base fields go first. Each own field is skipped when it is at its default (false,
			// the enum's zero value, an empty id), and a reader restores that default by leaving
			// the field untouched.
			base.Write(_output);
			if (this.worldBound) {
				_output.Write(2, this.worldBound);
			}
			if (this.isSpell != default(BooleanOrDontCare)) {
				_output.Write(3, (int)this.isSpell);
			}
			if (!string.IsNullOrEmpty(this.deployId)) {
				_output.Write(4, this.deployId);
			}
		}
	}
}
