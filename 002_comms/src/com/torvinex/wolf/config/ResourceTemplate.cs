/*
 * Describes a resource kind: its id and type, icon and portrait ids, per-faction icons and
 * portraits, bar color, three flags, and ids of three stats. Each id string is resolved on demand
 * to a GameConfig object through a JSON-ignored, cached property. Read and Write map the thirteen
 * fields to keys 1 to 13; strings, flags and type are omitted at their defaults, while both
 * faction arrays are always written.
 */
using System;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class ResourceTemplate : RakshaItem {

		// Members
		public string id = "";
		public ResourceType type;
		public string icon_id = "";
		public string portrait_id = "";
		public FactionPrefab[] factionResourceIcon = new FactionPrefab[0];
		public FactionScalingSprite[] factionPortrait = new FactionScalingSprite[0];
		/// <summary>
		/// barColor is kept as a raw string; nothing here parses it.
		/// </summary>
		public string barColor = "";
		public bool capped;
		public bool isShard;
		public bool raidable;
		public string raidedStatId_id = "";
		public string chestStatId_id = "";
		public string harvestedStatId_id = "";

		/// <summary>
		/// Cache for icon; JsonIgnore keeps resolved objects like this out of JSON, so only the id
		/// strings serialize.
		/// </summary>
		private UnityAsset _icon;

		[JsonIgnore]
		public UnityAsset icon
		{
			get {
				// The lookup reruns only when _IsPropertyDirty reports the cache against icon_id;
				// the other resolved properties below follow the same pattern with their own id
				// field.
				if (_IsPropertyDirty(_icon, icon_id)) {
					_icon = GetDb<GameConfig>().GetUnityAssetById(icon_id);
				}
				return _icon;
			}
		}

		private ScalingSprite _portrait;

		[JsonIgnore]
		public ScalingSprite portrait
		{
			get {
				if (_IsPropertyDirty(_portrait, portrait_id)) {
					_portrait = GetDb<GameConfig>().GetScalingSpriteById(portrait_id);
				}
				return _portrait;
			}
		}

		private StatTemplate _raidedStatId;

		/// <summary>
		/// raidedStatId, chestStatId and harvestedStatId all resolve through GetStatTemplateById,
		/// each with its own cache, so they can point at three different stat templates.
		/// </summary>
		[JsonIgnore]
		public StatTemplate raidedStatId
		{
			get {
				if (_IsPropertyDirty(_raidedStatId, raidedStatId_id)) {
					_raidedStatId = GetDb<GameConfig>().GetStatTemplateById(raidedStatId_id);
				}
				return _raidedStatId;
			}
		}

		private StatTemplate _chestStatId;

		[JsonIgnore]
		public StatTemplate chestStatId
		{
			get {
				if (_IsPropertyDirty(_chestStatId, chestStatId_id)) {
					_chestStatId = GetDb<GameConfig>().GetStatTemplateById(chestStatId_id);
				}
				return _chestStatId;
			}
		}

		private StatTemplate _harvestedStatId;

		[JsonIgnore]
		public StatTemplate harvestedStatId
		{
			get {
				if (_IsPropertyDirty(_harvestedStatId, harvestedStatId_id)) {
					_harvestedStatId = GetDb<GameConfig>().GetStatTemplateById(harvestedStatId_id);
				}
				return _harvestedStatId;
			}
		}

		public ResourceTemplate()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: id
				case 1: {
					this.id = _input.ReadString();
					break;
				}
				// field: type
				case 2: {
					this.type = (ResourceType)_input.ReadInt();
					break;
				}
				// field: icon_id
				case 3: {
					this.icon_id = _input.ReadString();
					break;
				}
				// field: portrait_id
				case 4: {
					this.portrait_id = _input.ReadString();
					break;
				}
				// field: factionResourceIcon
				case 5: {
					// factionResourceIcon and factionPortrait are arrays of nested objects built
					// by ReadObjects for their element types, with no factory.
					this.factionResourceIcon = (FactionPrefab[])_input.ReadObjects(typeof(FactionPrefab));
					break;
				}
				// field: factionPortrait
				case 6: {
					this.factionPortrait = (FactionScalingSprite[])_input.ReadObjects(typeof(FactionScalingSprite));
					break;
				}
				// field: barColor
				case 7: {
					this.barColor = _input.ReadString();
					break;
				}
				// field: capped
				case 8: {
					// The three bool flags at keys 8 to 10 read back as false when absent, since
					// Write skips them when false.
					this.capped = _input.ReadBool();
					break;
				}
				// field: isShard
				case 9: {
					this.isShard = _input.ReadBool();
					break;
				}
				// field: raidable
				case 10: {
					this.raidable = _input.ReadBool();
					break;
				}
				// field: raidedStatId_id
				case 11: {
					this.raidedStatId_id = _input.ReadString();
					break;
				}
				// field: chestStatId_id
				case 12: {
					this.chestStatId_id = _input.ReadString();
					break;
				}
				// field: harvestedStatId_id
				case 13: {
					this.harvestedStatId_id = _input.ReadString();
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
			if (this.type != default(ResourceType)) {
				_output.Write(2, (int)this.type);
			}
			if (!string.IsNullOrEmpty(this.icon_id)) {
				_output.Write(3, this.icon_id);
			}
			if (!string.IsNullOrEmpty(this.portrait_id)) {
				_output.Write(4, this.portrait_id);
			}
			// Arrays go out unconditionally, even when empty, unlike the scalar and string fields
			// around them.
			_output.Write(5, this.factionResourceIcon);
			_output.Write(6, this.factionPortrait);
			if (!string.IsNullOrEmpty(this.barColor)) {
				_output.Write(7, this.barColor);
			}
			if (this.capped) {
				_output.Write(8, this.capped);
			}
			if (this.isShard) {
				_output.Write(9, this.isShard);
			}
			if (this.raidable) {
				_output.Write(10, this.raidable);
			}
			// Empty or null stat ids are omitted, so after reading they keep their initial empty
			// string.
			if (!string.IsNullOrEmpty(this.raidedStatId_id)) {
				_output.Write(11, this.raidedStatId_id);
			}
			if (!string.IsNullOrEmpty(this.chestStatId_id)) {
				_output.Write(12, this.chestStatId_id);
			}
			if (!string.IsNullOrEmpty(this.harvestedStatId_id)) {
				_output.Write(13, this.harvestedStatId_id);
			}
		}
	}
}
