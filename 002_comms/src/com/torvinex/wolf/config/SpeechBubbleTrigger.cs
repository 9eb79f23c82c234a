/*
 * Describes when a speech bubble fires: two flags, canvas and battle, plus a list of WorldEvent
 * entries, stored at keys 1 to 3. The flags are written only when true. The events array is always
 * handed to the writer.
 */
using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class SpeechBubbleTrigger : RakshaItem {

		// Members
		public bool canvas;
		public bool battle;
		public WorldEvent[] events = new WorldEvent[0];

		public SpeechBubbleTrigger()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: canvas
				case 1: {
					this.canvas = _input.ReadBool();
					break;
				}
				// field: battle
				case 2: {
					this.battle = _input.ReadBool();
					break;
				}
				// field: events
				case 3: {
					// Elements are created through WorldEvent.ReadAndCreate, which is passed to
					// ReadObjects as the per-element factory.
					this.events = (WorldEvent[])_input.ReadObjects(typeof(WorldEvent), WorldEvent.ReadAndCreate);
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
			if (this.canvas) {
				_output.Write(1, this.canvas);
			}
			if (this.battle) {
				_output.Write(2, this.battle);
			}
			// events is written with no length check, so the writer receives the array even when
			// it is empty.
			_output.Write(3, this.events);
		}
	}
}
