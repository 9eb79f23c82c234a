/*
 * An EntityTemplate that adds one field, uiImage_id, at key 16. Every other key goes to
 * EntityTemplate.ReadKey, and Write emits the base fields first.
 */
using System;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class SpellTemplate : EntityTemplate {

		// Members
		public string uiImage_id = "";

		private ScalingSprite _uiImage;

		/// <summary>
		/// Resolves uiImage_id with GetScalingSpriteById and caches the sprite until
		/// _IsPropertyDirty reports it out of step with the id.
		/// </summary>
		[JsonIgnore]
		public ScalingSprite uiImage
		{
			get {
				if (_IsPropertyDirty(_uiImage, uiImage_id)) {
					_uiImage = GetDb<GameConfig>().GetScalingSpriteById(uiImage_id);
				}
				return _uiImage;
			}
		}

		public SpellTemplate()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: uiImage_id
				case 16: {
					this.uiImage_id = _input.ReadString();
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
			if (!string.IsNullOrEmpty(this.uiImage_id)) {
				_output.Write(16, this.uiImage_id);
			}
		}
	}
}
