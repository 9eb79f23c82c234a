/*
 * Pairs a faction id with a scene string for a canvas. ReadKey and Write use keys 1 and 2 and omit
 * empty strings. The faction property looks up faction_id in GameConfig only when _IsPropertyDirty
 * reports the cached FactionConfig stale, and otherwise returns it as is.
 */
using System;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class CanvasSceneBundle : RakshaItem {

		// Members
		public string faction_id = "";
		public string scene = "";

		private FactionConfig _faction;

		[JsonIgnore]
		public FactionConfig faction
		{
			get {
				if (_IsPropertyDirty(_faction, faction_id)) {
					_faction = GetDb<GameConfig>().GetFactionConfigById(faction_id);
				}
				return _faction;
			}
		}

		public CanvasSceneBundle()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: faction_id
				case 1: {
					this.faction_id = _input.ReadString();
					break;
				}
				// field: scene
				case 2: {
					this.scene = _input.ReadString();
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
			if (!string.IsNullOrEmpty(this.faction_id)) {
				_output.Write(1, this.faction_id);
			}
			if (!string.IsNullOrEmpty(this.scene)) {
				_output.Write(2, this.scene);
			}
		}
	}
}
