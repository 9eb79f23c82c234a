/*
 * Describes a faction: display names and description, an icon, a rival faction, a list of seeded
 * troop ids, sound settings and a defensive troop marker asset. ReadKey and Write handle only the
 * ids. The icon, rivalFaction, seededTroops and defensiveTroopMarker properties resolve those ids
 * through GetDb<GameConfig>() when read and cache the result. Write skips empty strings and a null
 * sfxConfig but always writes the troop id array.
 */
using System;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class FactionConfig : RakshaItem {

		// Members
		public string id = "";
		public string name = "";
		public string nameSingular = "";
		public string description = "";
		public string icon_id = "";
		public string rivalFaction_id = "";
		public string[] seededTroops_ids = new string[0];
		public FactionSFXConfig sfxConfig;
		public string defensiveTroopMarker_id = "";

		private UnityAsset _defensiveTroopMarker;

		[JsonIgnore]
		public UnityAsset defensiveTroopMarker
		{
			get {
				// Looks the marker up again only when _IsPropertyDirty returns true for the cached
				// asset and defensiveTroopMarker_id.
				if (_IsPropertyDirty(_defensiveTroopMarker, defensiveTroopMarker_id)) {
					_defensiveTroopMarker = GetDb<GameConfig>().GetUnityAssetById(defensiveTroopMarker_id);
				}
				return _defensiveTroopMarker;
			}
		}

		private UnityAsset _icon;

		[JsonIgnore]
		public UnityAsset icon
		{
			get {
				if (_IsPropertyDirty(_icon, icon_id)) {
					_icon = GetDb<GameConfig>().GetUnityAssetById(icon_id);
				}
				return _icon;
			}
		}

		private FactionConfig _rivalFaction;

		[JsonIgnore]
		public FactionConfig rivalFaction
		{
			get {
				// Resolves to another FactionConfig from the same database. The result is cached,
				// so two factions naming each other as rivals each hold a reference to the other
				// after first access.
				if (_IsPropertyDirty(_rivalFaction, rivalFaction_id)) {
					_rivalFaction = GetDb<GameConfig>().GetFactionConfigById(rivalFaction_id);
				}
				return _rivalFaction;
			}
		}

		private TroopTemplate[] _seededTroops;

		[JsonIgnore]
		public TroopTemplate[] seededTroops
		{
			get {
				// Rebuilt when the cache is missing or the id count changes. For example, a cached
				// array of 2 with 3 ids now triggers three GetTroopById calls.
				if (_seededTroops == null || _seededTroops.Length != seededTroops_ids.Length) {
					var _db = GetDb<GameConfig>();
					_seededTroops = Array.ConvertAll(seededTroops_ids, _db.GetTroopById);
				}
				return _seededTroops;
			}
		}

		public FactionConfig()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: id
				case 1: {
					this.id = _input.ReadString();
					break;
				}
				// field: name
				case 2: {
					this.name = _input.ReadString();
					break;
				}
				// field: nameSingular
				case 3: {
					this.nameSingular = _input.ReadString();
					break;
				}
				// field: description
				case 4: {
					this.description = _input.ReadString();
					break;
				}
				// field: icon_id
				case 5: {
					this.icon_id = _input.ReadString();
					break;
				}
				// field: rivalFaction_id
				case 6: {
					this.rivalFaction_id = _input.ReadString();
					break;
				}
				// field: seededTroops_ids
				case 7: {
					this.seededTroops_ids = _input.ReadStrings();
					break;
				}
				// field: sfxConfig
				case 8: {
					this.sfxConfig = (FactionSFXConfig)_input.ReadObject(typeof(FactionSFXConfig));
					break;
				}
				// field: defensiveTroopMarker_id
				case 9: {
					// defensiveTroopMarker_id uses key 9 although its property is declared first;
					// the keys, not the declaration order, fix the stream layout.
					this.defensiveTroopMarker_id = _input.ReadString();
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
			if (!string.IsNullOrEmpty(this.name)) {
				_output.Write(2, this.name);
			}
			if (!string.IsNullOrEmpty(this.nameSingular)) {
				_output.Write(3, this.nameSingular);
			}
			if (!string.IsNullOrEmpty(this.description)) {
				_output.Write(4, this.description);
			}
			if (!string.IsNullOrEmpty(this.icon_id)) {
				_output.Write(5, this.icon_id);
			}
			if (!string.IsNullOrEmpty(this.rivalFaction_id)) {
				_output.Write(6, this.rivalFaction_id);
			}
			// Written with no emptiness check, unlike the string fields around it.
			_output.Write(7, this.seededTroops_ids);
			if (this.sfxConfig != null) {
				_output.Write(8, this.sfxConfig);
			}
			if (!string.IsNullOrEmpty(this.defensiveTroopMarker_id)) {
				_output.Write(9, this.defensiveTroopMarker_id);
			}
		}
	}
}
