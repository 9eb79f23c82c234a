/*
 * Holds one store SKU: its id, a display name, the Google Play product id and a nominal price in
 * US cents, read and written by field number through ProtoInput and ProtoOutput.
 */
using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class InAppPurchaseSku : RakshaItem {

		// Members
		public string id = "";
		public string name = "";
		public string googlePlaySku = "";
		/// <summary>
		/// Whole cents, so 499 stands for 4.99 USD; 0 is never written and reads back as 0.
		/// </summary>
		public int nominalUsdCentsValue;

		public InAppPurchaseSku()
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
				// field: googlePlaySku
				case 3: {
					this.googlePlaySku = _input.ReadString();
					break;
				}
				// field: nominalUsdCentsValue
				case 4: {
					this.nominalUsdCentsValue = _input.ReadInt();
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
		/// Each field is emitted only when it differs from its initial value.
		/// </summary>
		public override void Write(ProtoOutput _output)
		{
			if (!string.IsNullOrEmpty(this.id)) {
				_output.Write(1, this.id);
			}
			if (!string.IsNullOrEmpty(this.name)) {
				_output.Write(2, this.name);
			}
			if (!string.IsNullOrEmpty(this.googlePlaySku)) {
				_output.Write(3, this.googlePlaySku);
			}
			if (this.nominalUsdCentsValue != 0) {
				_output.Write(4, this.nominalUsdCentsValue);
			}
		}
	}
}
