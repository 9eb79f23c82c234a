/*
 * Extends EntityTemplate with one combiner's data at a given star count: costs, upgrade seconds,
 * offensive power, attachment sockets and speed. Its own keys start at 16, and every other key
 * falls through to EntityTemplate.ReadKey, so both types share one key space. combiner_id links
 * back to CombinerIdentity, whose level lookups scan these entries.
 */
using System;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class CombinerLevelTemplate : EntityTemplate {

		// Members
		public string combiner_id = "";
		public int stars;
		public Resource[] costs = new Resource[0];
		public int upgradeSecs;
		public int offensivePower;
		public AttachmentSocketTemplate[] attachments = new AttachmentSocketTemplate[0];
		public float speed;

		private CombinerIdentity _combiner;

		[JsonIgnore]
		public CombinerIdentity combiner
		{
			get {
				if (_IsPropertyDirty(_combiner, combiner_id)) {
					_combiner = GetDb<GameConfig>().GetCombinerIdentityById(combiner_id);
				}
				return _combiner;
			}
		}

		public CombinerLevelTemplate()
		{
		}

		/// <summary>
		/// Resolves the combiner first, then asks it for the star level matching this template's
		/// stars. Returns null when either one is missing.
		/// </summary>
		public CombinerStarLevelTemplate GetStarLevelTemplate()
		{
			return combiner != null ? combiner.GetStarLevelTemplate(stars) : null;
		}

		/// <summary>
		/// Replaces the base speed with the value read from key 23, which is 0 when that key is
		/// absent.
		/// </summary>
		public override float GetSpeed()
		{
			return speed;
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: combiner_id
				case 16: {
					this.combiner_id = _input.ReadString();
					break;
				}
				// field: stars
				case 17: {
					this.stars = _input.ReadInt();
					break;
				}
				// field: costs
				case 18: {
					this.costs = (Resource[])_input.ReadObjects(typeof(Resource));
					break;
				}
				// field: upgradeSecs
				case 19: {
					this.upgradeSecs = _input.ReadInt();
					break;
				}
				// field: offensivePower
				case 20: {
					this.offensivePower = _input.ReadInt();
					break;
				}
				// field: attachments
				case 22: {
					this.attachments = (AttachmentSocketTemplate[])_input.ReadObjects(typeof(AttachmentSocketTemplate));
					break;
				}
				// field: speed
				case 23: {
					this.speed = _input.ReadFloat();
					break;
				}
				default: {
					base.ReadKey(_key, _input);
					break;
				}
			} // switch
		}

		/// <summary>
		/// Base fields are written first, then this type's keys. Key 21 has no case here, so on
		/// read it reaches EntityTemplate.ReadKey.
		/// </summary>
		public override void Write(ProtoOutput _output)
		{
			base.Write(_output);
			if (!string.IsNullOrEmpty(this.combiner_id)) {
				_output.Write(16, this.combiner_id);
			}
			if (this.stars != 0) {
				_output.Write(17, this.stars);
			}
			_output.Write(18, this.costs);
			if (this.upgradeSecs != 0) {
				_output.Write(19, this.upgradeSecs);
			}
			if (this.offensivePower != 0) {
				_output.Write(20, this.offensivePower);
			}
			_output.Write(22, this.attachments);
			if (this.speed != 0) {
				_output.Write(23, this.speed);
			}
		}
	}
}
