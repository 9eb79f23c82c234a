/*
 * Holds a boost id and an integer position for a deploy-boost input. Keys 1 to 3 map to the three
 * fields in both directions, and default values are omitted on write.
 */
using System;
using raksha;

namespace com.torvinex.wolf.model
{
	public class PlayerInputDeployBattleBoostTO : RakshaItem {

		// Members
		public string boostId = "";
		/// <summary>
		/// Unlike the float positions of the other deploy records, these coordinates are ints read
		/// with ReadInt, so fractional positions cannot be carried.
		/// </summary>
		public int x;
		public int y;

		public PlayerInputDeployBattleBoostTO()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: boostId
				case 1: {
					this.boostId = _input.ReadString();
					break;
				}
				// field: x
				case 2: {
					this.x = _input.ReadInt();
					break;
				}
				// field: y
				case 3: {
					this.y = _input.ReadInt();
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
			if (!string.IsNullOrEmpty(this.boostId)) {
				_output.Write(1, this.boostId);
			}
			if (this.x != 0) {
				_output.Write(2, this.x);
			}
			if (this.y != 0) {
				_output.Write(3, this.y);
			}
		}
	}
}
