/*
 * Holds the list of raidable buildings under key 1.
 */
using System;
using com.torvinex.wolf.config;
using raksha;

namespace com.torvinex.wolf.model
{
	public class RaidableTO : RakshaItem {

		// Members
		public RaidableBuildingTO[] buildings = new RaidableBuildingTO[0];

		public RaidableTO()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: buildings
				case 1: {
					this.buildings = (RaidableBuildingTO[])_input.ReadObjects(typeof(RaidableBuildingTO));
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
			// A null or empty list is not sent, and the reader keeps its empty initial array, so
			// null becomes empty after a round trip.
			if (this.buildings != null && this.buildings.Length > 0) {
				_output.Write(1, this.buildings);
			}
		}
	}
}
