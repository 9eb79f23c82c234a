/*
 * Asks for a free top-up of the given ResourceType by amount. The enum travels as its int value,
 * and both fields drop out when zero.
 */
using System;
using com.torvinex.wolf.config;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class ReqFreeTopup : RakshaItem {

		// Members
		public ResourceType resource;
		public int amount;

		public ReqFreeTopup()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: resource
				case 1: {
					this.resource = (ResourceType)_input.ReadInt();
					break;
				}
				// field: amount
				case 2: {
					this.amount = _input.ReadInt();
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
			// The zero ResourceType is never sent; it reaches the reader only as the field's
			// starting value.
			if (this.resource != default(ResourceType)) {
				_output.Write(1, (int)this.resource);
			}
			if (this.amount != 0) {
				_output.Write(2, this.amount);
			}
		}
	}
}
