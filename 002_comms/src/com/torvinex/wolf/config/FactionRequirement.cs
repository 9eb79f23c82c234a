/*
 * A requirement that names a faction by id. It resolves that id to a FactionConfig through
 * GameConfig only when asked, and adds key 3 on top of the RequirementTemplate fields when reading
 * and writing.
 */
using System;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class FactionRequirement : RequirementTemplate {

		// Members
		public string faction_id = "";

		private FactionConfig _faction;

		[JsonIgnore]
		public FactionConfig faction
		{
			get {
				// The lookup runs again only when _IsPropertyDirty flags the cached object as
				// stale for the current faction_id. An id with no match leaves faction null.
				if (_IsPropertyDirty(_faction, faction_id)) {
					_faction = GetDb<GameConfig>().GetFactionConfigById(faction_id);
				}
				return _faction;
			}
		}

		public FactionRequirement()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: faction_id
				case 3: {
					this.faction_id = _input.ReadString();
					break;
				}
				default: {
					base.ReadKey(_key, _input);
					break;
				}
			} // switch
		}

		public override void Write(ProtoOutput _output)
		{
			base.Write(_output);
			if (!string.IsNullOrEmpty(this.faction_id)) {
				_output.Write(3, this.faction_id);
			}
		}
	}
}
