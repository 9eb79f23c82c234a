/*
 * Holds the list of raided resource records under key 1.
 */
using System;
using com.torvinex.wolf.config;
using raksha;

namespace com.torvinex.wolf.model
{
	public class RaidedTO : RakshaItem {

		// Members
		public RaidedResourceTO[] resources = new RaidedResourceTO[0];

		public RaidedTO()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: resources
				case 1: {
					this.resources = (RaidedResourceTO[])_input.ReadObjects(typeof(RaidedResourceTO));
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
			// An empty or null list writes nothing, and the reader then keeps an empty array.
			if (this.resources != null && this.resources.Length > 0) {
				_output.Write(1, this.resources);
			}
		}
	}
}
