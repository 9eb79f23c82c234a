/*
 * A requirement tied to a combiner: the required CombinerIdentity id, a faction-specific flag, and
 * IntRange bounds for level and rarity stars. It adds keys 3 to 6 on top of RequirementTemplate.
 * Every other key goes to the base reader, and base fields are written first.
 */
using System;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class CombinerRequirement : RequirementTemplate {

		// Members
		public string CombinerIdentityRequired_id = "";
		public bool factionSpecific;
		public IntRange levelRangeRequired;
		public IntRange rarityStarRequired;

		/// <summary>
		/// Cached CombinerIdentity for CombinerIdentityRequired_id. It is fetched from GameConfig
		/// whenever _IsPropertyDirty reports it stale against the current id, so changing the id
		/// leads to a new lookup.
		/// </summary>
		private CombinerIdentity _CombinerIdentityRequired;

		[JsonIgnore]
		public CombinerIdentity CombinerIdentityRequired
		{
			get {
				if (_IsPropertyDirty(_CombinerIdentityRequired, CombinerIdentityRequired_id)) {
					_CombinerIdentityRequired = GetDb<GameConfig>().GetCombinerIdentityById(CombinerIdentityRequired_id);
				}
				return _CombinerIdentityRequired;
			}
		}

		public CombinerRequirement()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: CombinerIdentityRequired_id
				case 3: {
					this.CombinerIdentityRequired_id = _input.ReadString();
					break;
				}
				// field: factionSpecific
				case 4: {
					this.factionSpecific = _input.ReadBool();
					break;
				}
				// field: levelRangeRequired
				case 5: {
					this.levelRangeRequired = (IntRange)_input.ReadObject(typeof(IntRange));
					break;
				}
				// field: rarityStarRequired
				case 6: {
					this.rarityStarRequired = (IntRange)_input.ReadObject(typeof(IntRange));
					break;
				}
				default: {
					base.ReadKey(_key, _input);
					break;
				}
			} // switch
		}

		/// <summary>
		/// A false factionSpecific and null ranges are omitted, so a reader gets false and null
		/// back. Each IntRange is written as one nested object, never field by field.
		/// </summary>
		public override void Write(ProtoOutput _output)
		{
			base.Write(_output);
			if (!string.IsNullOrEmpty(this.CombinerIdentityRequired_id)) {
				_output.Write(3, this.CombinerIdentityRequired_id);
			}
			if (this.factionSpecific) {
				_output.Write(4, this.factionSpecific);
			}
			if (this.levelRangeRequired != null) {
				_output.Write(5, this.levelRangeRequired);
			}
			if (this.rarityStarRequired != null) {
				_output.Write(6, this.rarityStarRequired);
			}
		}
	}
}
