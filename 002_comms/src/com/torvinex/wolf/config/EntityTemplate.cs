/*
 * Defines an entity's base stats, display strings, tags, prefab and combat setup, and links to
 * passive effects by id. Write first emits the DerivedRakshaItem base fields and then this class's
 * keys 2 to 15 and 100. ReadAndCreate builds an instance from a stream via Create, and ReadKey
 * fills fields per key. The prefab and passiveEffects properties resolve ids through
 * GetDb<GameConfig>() and cache the results. The virtual Get methods let subclasses change what
 * callers see.
 */
using System;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class EntityTemplate : DerivedRakshaItem {

		// Members
		public string id = "";
		public string name = "";
		public string description = "";
		public int level;
		public int hp;
		public string[] tags = new string[0];
		public string prefab_id = "";
		public float physicalRadius;
		public EntityCombatAbilitiesTemplate combatAbilities;
		public string[] passiveEffects_ids = new string[0];
		public int dodgeChance;
		public float projectileTargetHeight;
		public string soundKey = "";
		public FeedbackLayer feedbackLayer;
		public float damageMultiplier;

		private UnityAsset _prefab;

		[JsonIgnore]
		public UnityAsset prefab
		{
			get {
				// Fetches the asset again only when _IsPropertyDirty returns true for the cached
				// value and prefab_id.
				if (_IsPropertyDirty(_prefab, prefab_id)) {
					_prefab = GetDb<GameConfig>().GetUnityAssetById(prefab_id);
				}
				return _prefab;
			}
		}

		private EffectTemplate[] _passiveEffects;

		[JsonIgnore]
		public EffectTemplate[] passiveEffects
		{
			get {
				// Rebuilt only when the cache is null or its length no longer matches
				// passiveEffects_ids. For example, adding a fourth id to three rebuilds all four
				// lookups.
				if (_passiveEffects == null || _passiveEffects.Length != passiveEffects_ids.Length) {
					var _db = GetDb<GameConfig>();
					_passiveEffects = Array.ConvertAll(passiveEffects_ids, _db.GetEffectTemplateById);
				}
				return _passiveEffects;
			}
		}

		public EntityTemplate()
		{
		}

		/// <summary>
		/// Passes root on to the DerivedRakshaItem constructor.
		/// </summary>
		public EntityTemplate(RakshaRoot root) : base(root)
		{
		}

		public static EntityTemplate ReadAndCreate(ProtoInput _input) {
			return Create<EntityTemplate>(_input);
		}

		public virtual string GetName()
		{
			return name;
		}

		public virtual string GetDescription()
		{
			return description;
		}

		public virtual string[] GetTags()
		{
			return tags;
		}

		public virtual UnityAsset GetPrefab()
		{
			// Returns the lazily resolved asset, so the first call can go to the database.
			return prefab;
		}

		/// <summary>
		/// Not virtual, unlike the other getters, so a subclass cannot change the radius reported
		/// here.
		/// </summary>
		public float GetPhysicalRadius()
		{
			return physicalRadius;
		}

		/// <summary>
		/// Virtual so a derived template can return a non-zero speed; this base version always
		/// returns 0.
		/// </summary>
		public virtual float GetSpeed()
		{
			return 0f;
		}

		/// <summary>
		/// Keys start at 2 and jump from 15 to 100 for damageMultiplier. Any other key, including
		/// 1, is skipped rather than forwarded to base.ReadKey.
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
				// field: description
				case 4: {
					this.description = _input.ReadString();
					break;
				}
				// field: level
				case 5: {
					this.level = _input.ReadInt();
					break;
				}
				// field: hp
				case 6: {
					this.hp = _input.ReadInt();
					break;
				}
				// field: tags
				case 7: {
					this.tags = _input.ReadStrings();
					break;
				}
				// field: prefab_id
				case 8: {
					this.prefab_id = _input.ReadString();
					break;
				}
				// field: physicalRadius
				case 9: {
					this.physicalRadius = _input.ReadFloat();
					break;
				}
				// field: combatAbilities
				case 10: {
					this.combatAbilities = (EntityCombatAbilitiesTemplate)_input.ReadObject(typeof(EntityCombatAbilitiesTemplate));
					break;
				}
				// field: passiveEffects_ids
				case 11: {
					this.passiveEffects_ids = _input.ReadStrings();
					break;
				}
				// field: dodgeChance
				case 12: {
					this.dodgeChance = _input.ReadInt();
					break;
				}
				// field: projectileTargetHeight
				case 13: {
					this.projectileTargetHeight = _input.ReadFloat();
					break;
				}
				// field: soundKey
				case 14: {
					this.soundKey = _input.ReadString();
					break;
				}
				// field: feedbackLayer
				case 15: {
					this.feedbackLayer = (FeedbackLayer)_input.ReadObject(typeof(FeedbackLayer));
					break;
				}
				// field: damageMultiplier
				case 100: {
					this.damageMultiplier = _input.ReadFloat();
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
			// Base fields go out before this class's keys, so the stream holds them first.
			base.Write(_output);
			if (!string.IsNullOrEmpty(this.id)) {
				_output.Write(2, this.id);
			}
			if (!string.IsNullOrEmpty(this.name)) {
				_output.Write(3, this.name);
			}
			if (!string.IsNullOrEmpty(this.description)) {
				_output.Write(4, this.description);
			}
			if (this.level != 0) {
				_output.Write(5, this.level);
			}
			if (this.hp != 0) {
				_output.Write(6, this.hp);
			}
			// tags and passiveEffects_ids are written with no emptiness check, while every scalar
			// field is skipped at its default.
			_output.Write(7, this.tags);
			if (!string.IsNullOrEmpty(this.prefab_id)) {
				_output.Write(8, this.prefab_id);
			}
			if (this.physicalRadius != 0) {
				_output.Write(9, this.physicalRadius);
			}
			if (this.combatAbilities != null) {
				_output.Write(10, this.combatAbilities);
			}
			_output.Write(11, this.passiveEffects_ids);
			if (this.dodgeChance != 0) {
				_output.Write(12, this.dodgeChance);
			}
			if (this.projectileTargetHeight != 0) {
				_output.Write(13, this.projectileTargetHeight);
			}
			if (!string.IsNullOrEmpty(this.soundKey)) {
				_output.Write(14, this.soundKey);
			}
			if (this.feedbackLayer != null) {
				_output.Write(15, this.feedbackLayer);
			}
			// A damageMultiplier of 0 is not written and reads back as 0.
			if (this.damageMultiplier != 0) {
				_output.Write(100, this.damageMultiplier);
			}
		}
	}
}
