/*
 * Pairs a faction id with a scaling sprite id. Each is resolved on demand through GameConfig
 * lookups and cached per property, while ReadKey and Write map the two ids to keys 1 and 2.
 */
using System;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class FactionScalingSprite : RakshaItem {

		// Members
		public string faction_id = "";
		public string sprite_id = "";

		private FactionConfig _faction;

		[JsonIgnore]
		public FactionConfig faction
		{
			get {
				// Each property keeps its own cache and dirty check, so changing sprite_id never
				// forces the faction to be looked up again.
				if (_IsPropertyDirty(_faction, faction_id)) {
					_faction = GetDb<GameConfig>().GetFactionConfigById(faction_id);
				}
				return _faction;
			}
		}

		private ScalingSprite _sprite;

		[JsonIgnore]
		public ScalingSprite sprite
		{
			get {
				if (_IsPropertyDirty(_sprite, sprite_id)) {
					_sprite = GetDb<GameConfig>().GetScalingSpriteById(sprite_id);
				}
				return _sprite;
			}
		}

		public FactionScalingSprite()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: faction_id
				case 1: {
					this.faction_id = _input.ReadString();
					break;
				}
				// field: sprite_id
				case 2: {
					this.sprite_id = _input.ReadString();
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
			// Null or empty ids are not written. Reading such a stream leaves the field at its ""
			// initializer, so an id set to null comes back as "".
			if (!string.IsNullOrEmpty(this.faction_id)) {
				_output.Write(1, this.faction_id);
			}
			if (!string.IsNullOrEmpty(this.sprite_id)) {
				_output.Write(2, this.sprite_id);
			}
		}
	}
}
