/*
 * Pairs a ResourceType with an int amount, written under keys 1 and 2 when not default, and
 * reports whether the amount is a real cost.
 */
using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class Resource : RakshaItem {

		// Members
		public ResourceType type;
		public int amount;

		public Resource()
		{
		}

		/// <summary>
		/// True only for a positive amount: 10 gives true, while 0 or -5 give false.
		/// </summary>
		public bool HasCost()
		{
			return amount > 0;
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: type
				case 1: {
					this.type = (ResourceType)_input.ReadInt();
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
			if (this.type != default(ResourceType)) {
				_output.Write(1, (int)this.type);
			}
			if (this.amount != 0) {
				_output.Write(2, this.amount);
			}
		}
	}
}
