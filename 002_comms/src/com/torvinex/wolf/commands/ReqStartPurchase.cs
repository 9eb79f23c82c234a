/*
 * Carries three optional strings, bundleId, timeLimitedBundleId and skuId, as fields 1 to 3. Any
 * of them may be left empty and therefore unwritten.
 */
using System;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class ReqStartPurchase : RakshaItem {

		// Members
		public string bundleId = "";
		public string timeLimitedBundleId = "";
		public string skuId = "";

		public ReqStartPurchase()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: bundleId
				case 1: {
					this.bundleId = _input.ReadString();
					break;
				}
				// field: timeLimitedBundleId
				case 2: {
					this.timeLimitedBundleId = _input.ReadString();
					break;
				}
				// field: skuId
				case 3: {
					this.skuId = _input.ReadString();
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
			// Each string is tested on its own, so a message with only skuId set writes just field
			// 3, and the other members read back as empty strings.
			if (!string.IsNullOrEmpty(this.bundleId)) {
				_output.Write(1, this.bundleId);
			}
			if (!string.IsNullOrEmpty(this.timeLimitedBundleId)) {
				_output.Write(2, this.timeLimitedBundleId);
			}
			if (!string.IsNullOrEmpty(this.skuId)) {
				_output.Write(3, this.skuId);
			}
		}
	}
}
