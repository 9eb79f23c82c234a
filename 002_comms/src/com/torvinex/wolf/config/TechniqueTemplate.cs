/*
 * Base definition for a technique, the parent of the Air, Gunner, Healer, Scout and Warrior
 * variants in this document. It holds the id, name, per-level data, cast and pre-cast abilities,
 * an optional form change, targeting flags and cost and timing numbers, at keys 2 to 15. Four
 * JsonIgnore properties resolve the icon, both abilities and the dummy target through the
 * GameConfig database, each with its own cache. Subclasses read their own keys and pass the rest
 * here. Write always starts by emitting DerivedRakshaItem's fields.
 */
using System;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class TechniqueTemplate : DerivedRakshaItem {

		// Members
		public string id = "";
		public string name = "";
		public string icon_id = "";
		/// <summary>
		/// Starts as an empty array. A stream without key 5 therefore leaves an instance with zero
		/// levels rather than null.
		/// </summary>
		public TechniqueLevelTemplate[] techniqueLevels = new TechniqueLevelTemplate[0];
		public string abilityToCast_id = "";
		public string abilityToPreCast_id = "";
		/// <summary>
		/// changeForm is the one nested object stored inline. The other references are ids resolved
		/// through the properties below.
		/// </summary>
		public FormChangeTemplate changeForm;
		public string dummyTarget_id = "";
		public bool targetsLocation;
		/// <summary>
		/// cooldownSeconds and techniqueRange are floats, while techniqueCost and addedCost are
		/// ints. Each uses the matching ReadFloat or ReadInt call.
		/// </summary>
		public float cooldownSeconds;
		public float techniqueRange;
		public int techniqueCost;
		public int addedCost;
		public bool turnToFaceTarget;

		private ScalingSprite _icon;

		/// <summary>
		/// Resolves icon_id with GetScalingSpriteById and keeps the sprite until _IsPropertyDirty
		/// reports it out of step with the id.
		/// </summary>
		[JsonIgnore]
		public ScalingSprite icon
		{
			get {
				if (_IsPropertyDirty(_icon, icon_id)) {
					_icon = GetDb<GameConfig>().GetScalingSpriteById(icon_id);
				}
				return _icon;
			}
		}

		private AbilityTemplate _abilityToCast;

		/// <summary>
		/// abilityToCast and abilityToPreCast both use GetAbilityById but hold separate caches.
		/// Changing one id refreshes only its own property.
		/// </summary>
		[JsonIgnore]
		public AbilityTemplate abilityToCast
		{
			get {
				if (_IsPropertyDirty(_abilityToCast, abilityToCast_id)) {
					_abilityToCast = GetDb<GameConfig>().GetAbilityById(abilityToCast_id);
				}
				return _abilityToCast;
			}
		}

		private AbilityTemplate _abilityToPreCast;

		[JsonIgnore]
		public AbilityTemplate abilityToPreCast
		{
			get {
				if (_IsPropertyDirty(_abilityToPreCast, abilityToPreCast_id)) {
					_abilityToPreCast = GetDb<GameConfig>().GetAbilityById(abilityToPreCast_id);
				}
				return _abilityToPreCast;
			}
		}

		private TroopTemplate _dummyTarget;

		/// <summary>
		/// dummyTarget_id is resolved with GetTroopById, so it has to name a troop entry.
		/// </summary>
		[JsonIgnore]
		public TroopTemplate dummyTarget
		{
			get {
				if (_IsPropertyDirty(_dummyTarget, dummyTarget_id)) {
					_dummyTarget = GetDb<GameConfig>().GetTroopById(dummyTarget_id);
				}
				return _dummyTarget;
			}
		}

		public TechniqueTemplate()
		{
		}

		/// <summary>
		/// A static factory with the same shape as RequirementTemplate.ReadAndCreate, which
		/// ShopChestItem passes to ReadObjects. It delegates to Create&lt;TechniqueTemplate&gt;
		/// with the given input.
		/// </summary>
		public static TechniqueTemplate ReadAndCreate(ProtoInput _input) {
			return Create<TechniqueTemplate>(_input);
		}

		/// <summary>
		/// Keys outside 2 to 15 reach the default case and are skipped. Subclasses call this method
		/// for any key they do not handle themselves.
		/// </summary>
		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: id
				case 2: {
					this.id = _input.ReadString();
					break;
				}
				// field: name
				case 3: {
					this.name = _input.ReadString();
					break;
				}
				// field: icon_id
				case 4: {
					this.icon_id = _input.ReadString();
					break;
				}
				// field: techniqueLevels
				case 5: {
					// No factory is passed here, so every element is created from the
					// TechniqueLevelTemplate type given.
					this.techniqueLevels = (TechniqueLevelTemplate[])_input.ReadObjects(typeof(TechniqueLevelTemplate));
					break;
				}
				// field: abilityToCast_id
				case 6: {
					this.abilityToCast_id = _input.ReadString();
					break;
				}
				// field: abilityToPreCast_id
				case 7: {
					this.abilityToPreCast_id = _input.ReadString();
					break;
				}
				// field: changeForm
				case 8: {
					this.changeForm = (FormChangeTemplate)_input.ReadObject(typeof(FormChangeTemplate));
					break;
				}
				// field: dummyTarget_id
				case 9: {
					this.dummyTarget_id = _input.ReadString();
					break;
				}
				// field: targetsLocation
				case 10: {
					this.targetsLocation = _input.ReadBool();
					break;
				}
				// field: cooldownSeconds
				case 11: {
					this.cooldownSeconds = _input.ReadFloat();
					break;
				}
				// field: techniqueRange
				case 12: {
					this.techniqueRange = _input.ReadFloat();
					break;
				}
				// field: techniqueCost
				case 13: {
					this.techniqueCost = _input.ReadInt();
					break;
				}
				// field: addedCost
				case 14: {
					this.addedCost = _input.ReadInt();
					break;
				}
				// field: turnToFaceTarget
				case 15: {
					this.turnToFaceTarget = _input.ReadBool();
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
			// The base fields go first, followed by this class's keys 2 to 15. Subclasses then
			// append theirs after calling this method.
			base.Write(_output);
			if (!string.IsNullOrEmpty(this.id)) {
				_output.Write(2, this.id);
			}
			if (!string.IsNullOrEmpty(this.name)) {
				_output.Write(3, this.name);
			}
			if (!string.IsNullOrEmpty(this.icon_id)) {
				_output.Write(4, this.icon_id);
			}
			// techniqueLevels is passed to the writer whether or not it has entries.
			_output.Write(5, this.techniqueLevels);
			if (!string.IsNullOrEmpty(this.abilityToCast_id)) {
				_output.Write(6, this.abilityToCast_id);
			}
			if (!string.IsNullOrEmpty(this.abilityToPreCast_id)) {
				_output.Write(7, this.abilityToPreCast_id);
			}
			if (this.changeForm != null) {
				_output.Write(8, this.changeForm);
			}
			if (!string.IsNullOrEmpty(this.dummyTarget_id)) {
				_output.Write(9, this.dummyTarget_id);
			}
			if (this.targetsLocation) {
				_output.Write(10, this.targetsLocation);
			}
			if (this.cooldownSeconds != 0) {
				_output.Write(11, this.cooldownSeconds);
			}
			if (this.techniqueRange != 0) {
				_output.Write(12, this.techniqueRange);
			}
			if (this.techniqueCost != 0) {
				_output.Write(13, this.techniqueCost);
			}
			if (this.addedCost != 0) {
				_output.Write(14, this.addedCost);
			}
			if (this.turnToFaceTarget) {
				_output.Write(15, this.turnToFaceTarget);
			}
		}
	}
}
