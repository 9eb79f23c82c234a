/*
 * Wraps a single PlayerTO at key 1, read as a nested object through ReadObject; other keys are
 * skipped on read. Write leaves key 1 out while player is null.
 */
using System;
using com.torvinex.wolf.model;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class RespVisitPlayer : RakshaItem {

		// Members
		public PlayerTO player;

		public RespVisitPlayer()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: player
				case 1: {
					this.player = (PlayerTO)_input.ReadObject(typeof(PlayerTO));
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
			if (this.player != null) {
				_output.Write(1, this.player);
			}
		}
	}
}
