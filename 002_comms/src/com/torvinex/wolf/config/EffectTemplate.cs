/*
 * Describes one effect as stored config: identifying and display strings, a priority, an optional
 * FloatRange effect time, a feedback group and many optional sub-effect objects, each nested under
 * its own key. ReadKey is called once per key found in the stream and assigns the matching field,
 * so fields absent from the stream keep their initial values. Write mirrors this and emits a key
 * only for non-empty strings, non-zero numbers and non-null objects. The overlay and overlayPool
 * properties turn the stored ids into objects from the GameConfig database when read, and cache
 * them.
 */
using System;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class EffectTemplate : RakshaItem {

		// Members
		public string id = "";
		public string stackKey = "";
		public int priority;
		/// <summary>
		/// effectTime is a nested FloatRange item and stays null until key 4 is read.
		/// </summary>
		public FloatRange effectTime;
		public string soundKey = "";
		public string overlay_id = "";
		public string overlayPool_id = "";
		public FeedbackGroup feedbackGroup;
		public TickingEffect tickingEffect;
		public AbilityOnDestroyEffect abilityOnDestroyEffect;
		public AbilityOnHealthEffect abilityOnHealthEffect;
		public AreaEffect areaEffect;
		public BombRunnerEffect bombRunnerEffect;
		public DisruptEffect disruptEffect;
		public ElementalEffect elementalEffect;
		public StunEffect stunEffect;
		public DodgeProjectileEffect dodgeProjectileEffect;
		public PreferenceEffect preferenceEffect;
		public ModifyTagEffect modifyTagEffect;
		public ReflectDmgEffect reflectDmgEffect;
		public ResistEffect resistEffect;
		public SleepingGuardEffect sleepingGuardEffect;
		public SpeedEffect speedEffect;
		public TimedAbilityEffect timedAbilityEffect;
		/// <summary>
		/// productionModifier and receivingModifier share the DamageModifierEffect type and differ
		/// only by key, 25 versus 26, so swapping the keys would swap the two on load.
		/// </summary>
		public DamageModifierEffect productionModifier;
		public DamageModifierEffect receivingModifier;

		/// <summary>
		/// Cache behind overlay, filled from overlay_id by the getter; Write never touches it.
		/// </summary>
		private UnityAsset _overlay;

		/// <summary>
		/// JsonIgnore keeps the resolved asset out of JSON output, so only overlay_id is stored
		/// there.
		/// </summary>
		[JsonIgnore]
		public UnityAsset overlay
		{
			get {
				// The database lookup runs only when _IsPropertyDirty returns true for the cached
				// asset and the current overlay_id; otherwise the earlier result is returned as
				// is.
				if (_IsPropertyDirty(_overlay, overlay_id)) {
					_overlay = GetDb<GameConfig>().GetUnityAssetById(overlay_id);
				}
				return _overlay;
			}
		}

		/// <summary>
		/// Cache behind overlayPool; Write never touches it.
		/// </summary>
		private AssetPoolConfig _overlayPool;

		[JsonIgnore]
		public AssetPoolConfig overlayPool
		{
			get {
				// Same lazy pattern as overlay, but the id is resolved through GetPoolById into an
				// AssetPoolConfig.
				if (_IsPropertyDirty(_overlayPool, overlayPool_id)) {
					_overlayPool = GetDb<GameConfig>().GetPoolById(overlayPool_id);
				}
				return _overlayPool;
			}
		}

		public EffectTemplate()
		{
		}

		/// <summary>
		/// Called once per key read from the stream. Keys 1 to 26 each set one field, and a later
		/// occurrence of the same key overwrites the earlier value.
		/// </summary>
		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: id
				case 1: {
					this.id = _input.ReadString();
					break;
				}
				// field: stackKey
				case 2: {
					this.stackKey = _input.ReadString();
					break;
				}
				// field: priority
				case 3: {
					this.priority = _input.ReadInt();
					break;
				}
				// field: effectTime
				case 4: {
					// ReadObject builds the nested item from the type passed in and the result is
					// cast back, so that type must match the field's type.
					this.effectTime = (FloatRange)_input.ReadObject(typeof(FloatRange));
					break;
				}
				// field: soundKey
				case 5: {
					this.soundKey = _input.ReadString();
					break;
				}
				// field: overlay_id
				case 6: {
					// Setting overlay_id here does not clear _overlay; the next read of overlay
					// decides through _IsPropertyDirty whether to fetch again.
					this.overlay_id = _input.ReadString();
					break;
				}
				// field: overlayPool_id
				case 7: {
					this.overlayPool_id = _input.ReadString();
					break;
				}
				// field: feedbackGroup
				case 8: {
					this.feedbackGroup = (FeedbackGroup)_input.ReadObject(typeof(FeedbackGroup));
					break;
				}
				// field: tickingEffect
				case 9: {
					this.tickingEffect = (TickingEffect)_input.ReadObject(typeof(TickingEffect));
					break;
				}
				// field: abilityOnDestroyEffect
				case 10: {
					this.abilityOnDestroyEffect = (AbilityOnDestroyEffect)_input.ReadObject(typeof(AbilityOnDestroyEffect));
					break;
				}
				// field: abilityOnHealthEffect
				case 11: {
					this.abilityOnHealthEffect = (AbilityOnHealthEffect)_input.ReadObject(typeof(AbilityOnHealthEffect));
					break;
				}
				// field: areaEffect
				case 12: {
					this.areaEffect = (AreaEffect)_input.ReadObject(typeof(AreaEffect));
					break;
				}
				// field: bombRunnerEffect
				case 13: {
					this.bombRunnerEffect = (BombRunnerEffect)_input.ReadObject(typeof(BombRunnerEffect));
					break;
				}
				// field: disruptEffect
				case 14: {
					this.disruptEffect = (DisruptEffect)_input.ReadObject(typeof(DisruptEffect));
					break;
				}
				// field: elementalEffect
				case 15: {
					this.elementalEffect = (ElementalEffect)_input.ReadObject(typeof(ElementalEffect));
					break;
				}
				// field: stunEffect
				case 16: {
					this.stunEffect = (StunEffect)_input.ReadObject(typeof(StunEffect));
					break;
				}
				// field: dodgeProjectileEffect
				case 17: {
					this.dodgeProjectileEffect = (DodgeProjectileEffect)_input.ReadObject(typeof(DodgeProjectileEffect));
					break;
				}
				// field: preferenceEffect
				case 18: {
					this.preferenceEffect = (PreferenceEffect)_input.ReadObject(typeof(PreferenceEffect));
					break;
				}
				// field: modifyTagEffect
				case 19: {
					this.modifyTagEffect = (ModifyTagEffect)_input.ReadObject(typeof(ModifyTagEffect));
					break;
				}
				// field: reflectDmgEffect
				case 20: {
					this.reflectDmgEffect = (ReflectDmgEffect)_input.ReadObject(typeof(ReflectDmgEffect));
					break;
				}
				// field: resistEffect
				case 21: {
					this.resistEffect = (ResistEffect)_input.ReadObject(typeof(ResistEffect));
					break;
				}
				// field: sleepingGuardEffect
				case 22: {
					this.sleepingGuardEffect = (SleepingGuardEffect)_input.ReadObject(typeof(SleepingGuardEffect));
					break;
				}
				// field: speedEffect
				case 23: {
					this.speedEffect = (SpeedEffect)_input.ReadObject(typeof(SpeedEffect));
					break;
				}
				// field: timedAbilityEffect
				case 24: {
					this.timedAbilityEffect = (TimedAbilityEffect)_input.ReadObject(typeof(TimedAbilityEffect));
					break;
				}
				// field: productionModifier
				case 25: {
					this.productionModifier = (DamageModifierEffect)_input.ReadObject(typeof(DamageModifierEffect));
					break;
				}
				// field: receivingModifier
				case 26: {
					this.receivingModifier = (DamageModifierEffect)_input.ReadObject(typeof(DamageModifierEffect));
					break;
				}
				// Unknown keys are read and dropped, so the next key is still found and data
				// carrying extra keys still loads.
				default: {
					// Read the value and do nothing with it.
					_input.Skip();
					break;
				}
			} // switch
		}

		/// <summary>
		/// Writes fields in key order and leaves out defaults. For example, a template with only id
		/// set and priority 0 produces just key 1; reading it back leaves priority at 0 and every
		/// effect null.
		/// </summary>
		public override void Write(ProtoOutput _output)
		{
			if (!string.IsNullOrEmpty(this.id)) {
				_output.Write(1, this.id);
			}
			if (!string.IsNullOrEmpty(this.stackKey)) {
				_output.Write(2, this.stackKey);
			}
			if (this.priority != 0) {
				_output.Write(3, this.priority);
			}
			// Reference fields are written only when set, so a null after loading means the key
			// was absent.
			if (this.effectTime != null) {
				_output.Write(4, this.effectTime);
			}
			if (!string.IsNullOrEmpty(this.soundKey)) {
				_output.Write(5, this.soundKey);
			}
			// Only the ids are written, never the resolved overlay or overlayPool objects.
			if (!string.IsNullOrEmpty(this.overlay_id)) {
				_output.Write(6, this.overlay_id);
			}
			if (!string.IsNullOrEmpty(this.overlayPool_id)) {
				_output.Write(7, this.overlayPool_id);
			}
			if (this.feedbackGroup != null) {
				_output.Write(8, this.feedbackGroup);
			}
			if (this.tickingEffect != null) {
				_output.Write(9, this.tickingEffect);
			}
			if (this.abilityOnDestroyEffect != null) {
				_output.Write(10, this.abilityOnDestroyEffect);
			}
			if (this.abilityOnHealthEffect != null) {
				_output.Write(11, this.abilityOnHealthEffect);
			}
			if (this.areaEffect != null) {
				_output.Write(12, this.areaEffect);
			}
			if (this.bombRunnerEffect != null) {
				_output.Write(13, this.bombRunnerEffect);
			}
			if (this.disruptEffect != null) {
				_output.Write(14, this.disruptEffect);
			}
			if (this.elementalEffect != null) {
				_output.Write(15, this.elementalEffect);
			}
			if (this.stunEffect != null) {
				_output.Write(16, this.stunEffect);
			}
			if (this.dodgeProjectileEffect != null) {
				_output.Write(17, this.dodgeProjectileEffect);
			}
			if (this.preferenceEffect != null) {
				_output.Write(18, this.preferenceEffect);
			}
			if (this.modifyTagEffect != null) {
				_output.Write(19, this.modifyTagEffect);
			}
			if (this.reflectDmgEffect != null) {
				_output.Write(20, this.reflectDmgEffect);
			}
			if (this.resistEffect != null) {
				_output.Write(21, this.resistEffect);
			}
			if (this.sleepingGuardEffect != null) {
				_output.Write(22, this.sleepingGuardEffect);
			}
			if (this.speedEffect != null) {
				_output.Write(23, this.speedEffect);
			}
			if (this.timedAbilityEffect != null) {
				_output.Write(24, this.timedAbilityEffect);
			}
			if (this.productionModifier != null) {
				_output.Write(25, this.productionModifier);
			}
			if (this.receivingModifier != null) {
				_output.Write(26, this.receivingModifier);
			}
		}
	}
}
