/*
 * Defines a purchasable bundle of one resource type, with what it costs, how much of that type it
 * grants, its name and its UI image. GetSpendResource and GetPurchaseResource return the two sides
 * of the trade as Resource values. ReadKey and Write move the fields to and from keys 1 to 6.
 */
using System;
using com.torvinex.wolf.config;
using JsonFx.Json;
using raksha;

namespace com.torvinex.wolf.liveconfig
{
	public class ResourceBundle : RakshaItem {

		// Members
		public string id = "";
		public string name = "";
		public ResourceType type;
		public int absoluteAmount;
		public Resource cost;
		public ScalingSprite uiImage;

		/// <summary>
		/// Returns the stored cost object itself, so changes the caller makes to it change this
		/// bundle; the result is null when key 5 was never read.
		/// </summary>
		public Resource GetSpendResource()
		{
			return cost;
		}

		/// <summary>
		/// Builds a new Resource on each call from type and absoluteAmount; for example, an
		/// absoluteAmount of 500 gives a fresh Resource with amount 500 of the bundle's type.
		/// </summary>
		public Resource GetPurchaseResource()
		{
			return new Resource { type = type, amount = absoluteAmount };
		}

		public ResourceBundle()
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
				// field: type
				case 3: {
					this.type = (ResourceType)_input.ReadInt();
					break;
				}
				// field: absoluteAmount
				case 4: {
					this.absoluteAmount = _input.ReadInt();
					break;
				}
				// field: cost
				case 5: {
					this.cost = (Resource)_input.ReadObject(typeof(Resource));
					break;
				}
				// field: uiImage
				case 6: {
					this.uiImage = (ScalingSprite)_input.ReadObject(typeof(ScalingSprite));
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
			if (this.type != default(ResourceType)) {
				_output.Write(3, (int)this.type);
			}
			if (this.absoluteAmount != 0) {
				_output.Write(4, this.absoluteAmount);
			}
			if (this.cost != null) {
				_output.Write(5, this.cost);
			}
			if (this.uiImage != null) {
				_output.Write(6, this.uiImage);
			}
		}
	}
}
