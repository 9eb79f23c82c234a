/*
 * Bundles a BattleResultTO, a VillageLayout and a TroopLevelsTO as three object fields under keys
 * 1 to 3. ReadKey reads each with ReadObject for its own type. Write emits each one only when it
 * is not null.
 */
using System;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class RespReplay : RakshaItem {

		// Members
		public BattleResultTO battleResult;
		public VillageLayout villageLayout;
		public TroopLevelsTO troopLevels;

		public RespReplay()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: battleResult
				case 1: {
					this.battleResult = (BattleResultTO)_input.ReadObject(typeof(BattleResultTO));
					break;
				}
				// field: villageLayout
				case 2: {
					this.villageLayout = (VillageLayout)_input.ReadObject(typeof(VillageLayout));
					break;
				}
				// field: troopLevels
				case 3: {
					this.troopLevels = (TroopLevelsTO)_input.ReadObject(typeof(TroopLevelsTO));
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
			// The three objects are written independently in key order 1, 2, 3, and any null one
			// is left out. A reader may therefore end with some fields null and must check each
			// before use.
			if (this.battleResult != null) {
				_output.Write(1, this.battleResult);
			}
			if (this.villageLayout != null) {
				_output.Write(2, this.villageLayout);
			}
			if (this.troopLevels != null) {
				_output.Write(3, this.troopLevels);
			}
		}
	}
}
