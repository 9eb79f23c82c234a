/*
 * Pairs a status enum with a PlayerToAttackTO object under keys 1 and 2. The nested enum names
 * only None = 0, which is also the default, so a None status is never written.
 */
using System;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class RespAttackContestNode : RakshaItem {

		// Members
		public AttackContestNodeStatus status;
		public PlayerToAttackTO playerToAttack;

		public enum AttackContestNodeStatus
		{
			None = 0
		}

		public RespAttackContestNode()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: status
				case 1: {
					// The cast applies no range check. Nonzero integers are kept as status values
					// even though the enum names none of them.
					this.status = (AttackContestNodeStatus)_input.ReadInt();
					break;
				}
				// field: playerToAttack
				case 2: {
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
			if (this.status != default(AttackContestNodeStatus)) {
				_output.Write(1, (int)this.status);
			}
			if (this.playerToAttack != null) {
				_output.Write(2, this.playerToAttack);
			}
		}
	}
}
