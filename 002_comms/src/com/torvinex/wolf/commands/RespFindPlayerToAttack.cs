/*
 * Wraps one PlayerToAttackTO under key 1, written only when it is non-null.
 */
using System;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class RespFindPlayerToAttack : RakshaItem {

		// Members
		public PlayerToAttackTO playerToAttack;

		public RespFindPlayerToAttack()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: playerToAttack
				case 1: {
					// If key 1 never arrives, playerToAttack remains null. Callers need to test
					// for that before using the result.
					this.playerToAttack = (PlayerToAttackTO)_input.ReadObject(typeof(PlayerToAttackTO));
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
			if (this.playerToAttack != null) {
				_output.Write(1, this.playerToAttack);
			}
		}
	}
}
