/*
 * Pairs the Resource to obtain with the Resource to pay, each encoded as a nested object under its
 * own key. Either may be null; a null one is not written, so the receiver gets null back for it.
 */
using System;
using com.torvinex.wolf.config;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class ReqBuyResource : RakshaItem {

		// Members
		public Resource purchaseResource;
		public Resource spendResource;

		public ReqBuyResource()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: purchaseResource
				case 1: {
					this.purchaseResource = (Resource)_input.ReadObject(typeof(Resource));
					break;
				}
				// field: spendResource
				case 2: {
					this.spendResource = (Resource)_input.ReadObject(typeof(Resource));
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
			if (this.purchaseResource != null) {
				_output.Write(1, this.purchaseResource);
			}
			if (this.spendResource != null) {
				_output.Write(2, this.spendResource);
			}
		}
	}
}
