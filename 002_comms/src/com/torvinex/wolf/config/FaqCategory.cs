/*
 * Holds one FAQ entry as eight strings keyed 1 to 8, with image_id resolved to a UnityAsset on
 * demand through GameConfig.GetUnityAssetById. ReadKey accepts the keys in any order and skips
 * keys it does not know. Write emits only the non-empty strings, in key order.
 */
using System;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class FaqCategory : RakshaItem {

		// Members
		public string id = "";
		public string title = "";
		public string desc = "";
		public string body = "";
		public string image_id = "";
		public string targetUrl = "";
		public string targetUrlId = "";
		public string newsFeedId = "";

		/// <summary>
		/// _image holds the last resolved asset. The JsonIgnore on image keeps the resolved object
		/// out of JSON output, so image_id is the only serialized link to the asset.
		/// </summary>
		private UnityAsset _image;

		[JsonIgnore]
		public UnityAsset image
		{
			get {
				if (_IsPropertyDirty(_image, image_id)) {
					_image = GetDb<GameConfig>().GetUnityAssetById(image_id);
				}
				return _image;
			}
		}

		public FaqCategory()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: id
				case 1: {
					this.id = _input.ReadString();
					break;
				}
				// field: title
				case 2: {
					this.title = _input.ReadString();
					break;
				}
				// field: desc
				case 3: {
					this.desc = _input.ReadString();
					break;
				}
				// field: body
				case 4: {
					this.body = _input.ReadString();
					break;
				}
				// field: image_id
				case 5: {
					this.image_id = _input.ReadString();
					break;
				}
				// field: targetUrl
				case 6: {
					this.targetUrl = _input.ReadString();
					break;
				}
				// field: targetUrlId
				case 7: {
					this.targetUrlId = _input.ReadString();
					break;
				}
				// field: newsFeedId
				case 8: {
					this.newsFeedId = _input.ReadString();
					break;
				}
				// Consuming the value keeps every later key aligned with its data, which lets data
				// that carries extra keys still load into this type.
				default: {
					// Read the value and do nothing with it.
					_input.Skip();
					break;
				}
			} // switch
		}

		/// <summary>
		/// Example: an entry with only id and title set writes keys 1 and 2 and nothing else.
		/// Reading it back leaves the other six fields at their "" initializers.
		/// </summary>
		public override void Write(ProtoOutput _output)
		{
			if (!string.IsNullOrEmpty(this.id)) {
				_output.Write(1, this.id);
			}
			if (!string.IsNullOrEmpty(this.title)) {
				_output.Write(2, this.title);
			}
			if (!string.IsNullOrEmpty(this.desc)) {
				_output.Write(3, this.desc);
			}
			if (!string.IsNullOrEmpty(this.body)) {
				_output.Write(4, this.body);
			}
			if (!string.IsNullOrEmpty(this.image_id)) {
				_output.Write(5, this.image_id);
			}
			if (!string.IsNullOrEmpty(this.targetUrl)) {
				_output.Write(6, this.targetUrl);
			}
			if (!string.IsNullOrEmpty(this.targetUrlId)) {
				_output.Write(7, this.targetUrlId);
			}
			if (!string.IsNullOrEmpty(this.newsFeedId)) {
				_output.Write(8, this.newsFeedId);
			}
		}
	}
}
