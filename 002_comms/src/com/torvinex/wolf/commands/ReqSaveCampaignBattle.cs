/*
 * Carries a single BattleResultTO, battleLog, as field 1.
 */
using System;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class ReqSaveCampaignBattle : RakshaItem {

		// Members
		public BattleResultTO battleLog;

		public ReqSaveCampaignBattle()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: battleLog
				case 1: {
					this.battleLog = (BattleResultTO)_input.ReadObject(typeof(BattleResultTO));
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
			// A null battleLog writes nothing, so an empty payload reads back with battleLog still
			// null.
			if (this.battleLog != null) {
				_output.Write(1, this.battleLog);
			}
		}
	}
}
