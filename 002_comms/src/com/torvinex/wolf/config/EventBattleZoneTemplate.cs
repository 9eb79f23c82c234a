/*
 * Pairs an id with a nested BattleZoneTemplate. Key 1 carries the id and key 2 the nested config,
 * and each is written only when set, so an empty id or a null config reads back unchanged.
 */
using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class EventBattleZoneTemplate : RakshaItem {

		// Members
		public string id = "";
		public BattleZoneTemplate battleZoneConfig;

		public EventBattleZoneTemplate()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: id
				case 1: {
					this.id = _input.ReadString();
					break;
				}
				// field: battleZoneConfig
				case 2: {
					this.battleZoneConfig = (BattleZoneTemplate)_input.ReadObject(typeof(BattleZoneTemplate));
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
			if (!string.IsNullOrEmpty(this.id)) {
				_output.Write(1, this.id);
			}
			// battleZoneConfig stays null after reading if key 2 was never written.
			if (this.battleZoneConfig != null) {
				_output.Write(2, this.battleZoneConfig);
			}
		}
	}
}
