/*
 * Describes a troop's identity: its texts, faction, class, portrait, sounds, visual and entrance
 * setups, flight and transform animation timings, and a defensive ranged ability. ReadKey fills 24
 * numbered keys, reading nested templates as whole objects. Write emits the same keys and leaves
 * out empty strings, nulls, zeros and false; only deploySFX is always written. Five id fields have
 * matching properties that turn the id into a GameConfig object on first use and keep the result
 * in a private cache field.
 */
using System;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class TroopIdentityTemplate : RakshaItem {

		// Members
		public string id = "";
		public string name = "";
		public string description = "";
		public string descriptionLong = "";
		public string faction_id = "";
		public string troopClass_id = "";
		public string portraitSprite_id = "";
		public StringKeyUnityAssetValuePair[] deploySFX = new StringKeyUnityAssetValuePair[0];
		/// <summary>
		/// A nested object with no id lookup. It stays null until key 9 is read, and Write leaves
		/// it out while it is null.
		/// </summary>
		public CanvasVehicleFormTemplate canvasVehicleBehaviour;
		public string troopSpaceshipRoom_id = "";
		/// <summary>
		/// view, mainVFXSet, altVFXSet and entrance are nested objects like canvasVehicleBehaviour.
		/// Each stays null when its key is absent and is written only when set.
		/// </summary>
		public TroopView view;
		public VFXSetTemplate mainVFXSet;
		public VFXSetTemplate altVFXSet;
		public EntranceTemplate entrance;
		public float flightHeight;
		public string backstoryParagraph = "";
		public int sortOrder;
		public float transformToAltAnimationLength;
		public float transformToAltHeroAnimationLength;
		public float transformToMainAnimationLength;
		public float transformToMainHeroAnimationLength;
		public bool noBanking;
		public string defensiveRangedAbility_id = "";
		/// <summary>
		/// Nested personality read from key 24; it is null when the key is absent.
		/// </summary>
		public TroopPersonalityTemplate personality;

		/// <summary>
		/// Cache for defensiveRangedAbility, filled from defensiveRangedAbility_id and not
		/// serialized itself.
		/// </summary>
		private AbilityTemplate _defensiveRangedAbility;

		[JsonIgnore]
		public AbilityTemplate defensiveRangedAbility
		{
			get {
				// GetAbilityById runs only when _IsPropertyDirty returns true for the cache and
				// the id. Otherwise the same cached object is returned on every read.
				if (_IsPropertyDirty(_defensiveRangedAbility, defensiveRangedAbility_id)) {
					_defensiveRangedAbility = GetDb<GameConfig>().GetAbilityById(defensiveRangedAbility_id);
				}
				return _defensiveRangedAbility;
			}
		}

		/// <summary>
		/// The faction, troopClass, portraitSprite and troopSpaceshipRoom properties below use the
		/// same cache pattern, each with its own lookup method on GameConfig.
		/// </summary>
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

		private TroopClass _troopClass;

		[JsonIgnore]
		public TroopClass troopClass
		{
			get {
				// TroopSelector and TroopUpgradeLimit resolve their own troopClass_id the same
				// way, through GetTroopClassById.
				if (_IsPropertyDirty(_troopClass, troopClass_id)) {
					_troopClass = GetDb<GameConfig>().GetTroopClassById(troopClass_id);
				}
				return _troopClass;
			}
		}

		private UnityAsset _portraitSprite;

		[JsonIgnore]
		public UnityAsset portraitSprite
		{
			get {
				if (_IsPropertyDirty(_portraitSprite, portraitSprite_id)) {
					_portraitSprite = GetDb<GameConfig>().GetUnityAssetById(portraitSprite_id);
				}
				return _portraitSprite;
			}
		}

		private SpaceshipRoom _troopSpaceshipRoom;

		[JsonIgnore]
		public SpaceshipRoom troopSpaceshipRoom
		{
			get {
				if (_IsPropertyDirty(_troopSpaceshipRoom, troopSpaceshipRoom_id)) {
					_troopSpaceshipRoom = GetDb<GameConfig>().GetSpaceshipRoomById(troopSpaceshipRoom_id);
				}
				return _troopSpaceshipRoom;
			}
		}

		public TroopIdentityTemplate()
		{
		}

		/// <summary>
		/// Each key replaces the field it names. Unknown keys are skipped, so data with extra keys
		/// can still be read.
		/// </summary>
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
				// field: description
				case 3: {
					this.description = _input.ReadString();
					break;
				}
				// field: descriptionLong
				case 4: {
					this.descriptionLong = _input.ReadString();
					break;
				}
				// field: faction_id
				case 5: {
					this.faction_id = _input.ReadString();
					break;
				}
				// field: troopClass_id
				case 6: {
					this.troopClass_id = _input.ReadString();
					break;
				}
				// field: portraitSprite_id
				case 7: {
					this.portraitSprite_id = _input.ReadString();
					break;
				}
				// field: deploySFX
				case 8: {
					// deploySFX is an array of key–asset pairs. A present key replaces the whole
					// array rather than adding to it.
					this.deploySFX = (StringKeyUnityAssetValuePair[])_input.ReadObjects(typeof(StringKeyUnityAssetValuePair));
					break;
				}
				// field: canvasVehicleBehaviour
				case 9: {
					// Nested objects are read through ReadObject with the expected type and then
					// cast. If the key is absent, the field stays null.
					this.canvasVehicleBehaviour = (CanvasVehicleFormTemplate)_input.ReadObject(typeof(CanvasVehicleFormTemplate));
					break;
				}
				// field: troopSpaceshipRoom_id
				case 10: {
					this.troopSpaceshipRoom_id = _input.ReadString();
					break;
				}
				// field: view
				case 11: {
					this.view = (TroopView)_input.ReadObject(typeof(TroopView));
					break;
				}
				// field: mainVFXSet
				case 12: {
					this.mainVFXSet = (VFXSetTemplate)_input.ReadObject(typeof(VFXSetTemplate));
					break;
				}
				// field: altVFXSet
				case 13: {
					this.altVFXSet = (VFXSetTemplate)_input.ReadObject(typeof(VFXSetTemplate));
					break;
				}
				// field: entrance
				case 14: {
					this.entrance = (EntranceTemplate)_input.ReadObject(typeof(EntranceTemplate));
					break;
				}
				// field: flightHeight
				case 15: {
					this.flightHeight = _input.ReadFloat();
					break;
				}
				// field: backstoryParagraph
				case 16: {
					this.backstoryParagraph = _input.ReadString();
					break;
				}
				// field: sortOrder
				case 17: {
					// sortOrder is a signed int, and any non-zero value, negative ones included,
					// is written.
					this.sortOrder = _input.ReadInt();
					break;
				}
				// field: transformToAltAnimationLength
				case 18: {
					this.transformToAltAnimationLength = _input.ReadFloat();
					break;
				}
				// field: transformToAltHeroAnimationLength
				case 19: {
					this.transformToAltHeroAnimationLength = _input.ReadFloat();
					break;
				}
				// field: transformToMainAnimationLength
				case 20: {
					this.transformToMainAnimationLength = _input.ReadFloat();
					break;
				}
				// field: transformToMainHeroAnimationLength
				case 21: {
					this.transformToMainHeroAnimationLength = _input.ReadFloat();
					break;
				}
				// field: noBanking
				case 22: {
					this.noBanking = _input.ReadBool();
					break;
				}
				// field: defensiveRangedAbility_id
				case 23: {
					this.defensiveRangedAbility_id = _input.ReadString();
					break;
				}
				// field: personality
				case 24: {
					this.personality = (TroopPersonalityTemplate)_input.ReadObject(typeof(TroopPersonalityTemplate));
					break;
				}
				default: {
					// Read the value and do nothing with it.
					_input.Skip();
					break;
				}
			} // switch
		}

		/// <summary>
		/// Keys are written in ascending order from 1 to 24. Each field is written only when it
		/// differs from its default, so absent keys read back as those defaults.
		/// </summary>
		public override void Write(ProtoOutput _output)
		{
			if (!string.IsNullOrEmpty(this.id)) {
				_output.Write(1, this.id);
			}
			if (!string.IsNullOrEmpty(this.name)) {
				_output.Write(2, this.name);
			}
			if (!string.IsNullOrEmpty(this.description)) {
				_output.Write(3, this.description);
			}
			if (!string.IsNullOrEmpty(this.descriptionLong)) {
				_output.Write(4, this.descriptionLong);
			}
			if (!string.IsNullOrEmpty(this.faction_id)) {
				_output.Write(5, this.faction_id);
			}
			if (!string.IsNullOrEmpty(this.troopClass_id)) {
				_output.Write(6, this.troopClass_id);
			}
			if (!string.IsNullOrEmpty(this.portraitSprite_id)) {
				_output.Write(7, this.portraitSprite_id);
			}
			// deploySFX is passed to Write every time, even when it is empty.
			_output.Write(8, this.deploySFX);
			if (this.canvasVehicleBehaviour != null) {
				_output.Write(9, this.canvasVehicleBehaviour);
			}
			if (!string.IsNullOrEmpty(this.troopSpaceshipRoom_id)) {
				_output.Write(10, this.troopSpaceshipRoom_id);
			}
			if (this.view != null) {
				_output.Write(11, this.view);
			}
			if (this.mainVFXSet != null) {
				_output.Write(12, this.mainVFXSet);
			}
			if (this.altVFXSet != null) {
				_output.Write(13, this.altVFXSet);
			}
			if (this.entrance != null) {
				_output.Write(14, this.entrance);
			}
			// Float and int fields are compared against 0. A value of exactly zero is left out and
			// reads back as zero anyway.
			if (this.flightHeight != 0) {
				_output.Write(15, this.flightHeight);
			}
			if (!string.IsNullOrEmpty(this.backstoryParagraph)) {
				_output.Write(16, this.backstoryParagraph);
			}
			if (this.sortOrder != 0) {
				_output.Write(17, this.sortOrder);
			}
			if (this.transformToAltAnimationLength != 0) {
				_output.Write(18, this.transformToAltAnimationLength);
			}
			if (this.transformToAltHeroAnimationLength != 0) {
				_output.Write(19, this.transformToAltHeroAnimationLength);
			}
			if (this.transformToMainAnimationLength != 0) {
				_output.Write(20, this.transformToMainAnimationLength);
			}
			if (this.transformToMainHeroAnimationLength != 0) {
				_output.Write(21, this.transformToMainHeroAnimationLength);
			}
			// A false noBanking is left out, and an absent key 22 reads back as false.
			if (this.noBanking) {
				_output.Write(22, this.noBanking);
			}
			if (!string.IsNullOrEmpty(this.defensiveRangedAbility_id)) {
				_output.Write(23, this.defensiveRangedAbility_id);
			}
			if (this.personality != null) {
				_output.Write(24, this.personality);
			}
		}
	}
}
