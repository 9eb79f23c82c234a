/*
 * Avatar template naming an id and an owning faction id on keys 1 and 2, with faction resolved to
 * a FactionConfig from GameConfig on demand.
 */
using System;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class AvatarTemplate : RakshaItem {

		// Members
		public string id = "";
		public string faction_id = "";

		private FactionConfig _faction;

		[JsonIgnore]
		public FactionConfig faction
		{
			get {
				// The GameConfig lookup runs only when _IsPropertyDirty returns true for the
				// cached object and faction_id; otherwise the cached FactionConfig is returned.
				if (_IsPropertyDirty(_faction, faction_id)) {
					_faction = GetDb<GameConfig>().GetFactionConfigById(faction_id);
				}
				return _faction;
			}
		}

		public AvatarTemplate()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: id
				case 1: {
					this.id = _input.ReadString();
					break;
				}
				// field: faction_id
				case 2: {
					this.faction_id = _input.ReadString();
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
			if (!string.IsNullOrEmpty(this.faction_id)) {
				_output.Write(2, this.faction_id);
			}
		}
	}
}
