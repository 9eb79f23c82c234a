/*
 * Records a troop upgrade as old and new troop id strings and old and new experience values under
 * keys 1 to 4. Reading and writing both skip fields that are at their defaults.
 */
using System;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class ReqUpgradeTroop : RakshaItem {

		// Members
		public string troopIdBefore = "";
		public string troopIdAfter = "";
		public int xpBefore;
		public int xpAfter;

		public ReqUpgradeTroop()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: troopIdBefore
				case 1: {
					this.troopIdBefore = _input.ReadString();
					break;
				}
				// field: troopIdAfter
				case 2: {
					this.troopIdAfter = _input.ReadString();
					break;
				}
				// field: xpBefore
				case 3: {
					this.xpBefore = _input.ReadInt();
					break;
				}
				// field: xpAfter
				case 4: {
					this.xpAfter = _input.ReadInt();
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
			// Null and empty ids are both omitted and come back as "" after reading.
			if (!string.IsNullOrEmpty(this.troopIdBefore)) {
				_output.Write(1, this.troopIdBefore);
			}
			if (!string.IsNullOrEmpty(this.troopIdAfter)) {
				_output.Write(2, this.troopIdAfter);
			}
			// An xp of 0 is omitted. For example, xpBefore 0 and xpAfter 150 sends only key 4.
			if (this.xpBefore != 0) {
				_output.Write(3, this.xpBefore);
			}
			if (this.xpAfter != 0) {
				_output.Write(4, this.xpAfter);
			}
		}
	}
}
