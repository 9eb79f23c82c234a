/*
 * Carries a list of MoveBuildingTO entries describing buildings to move, with the whole list sent
 * under key 1.
 */
using System;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class ReqEditVillage : RakshaItem {

		// Members
		public MoveBuildingTO[] moveBuildings = new MoveBuildingTO[0];

		public ReqEditVillage()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: moveBuildings
				case 1: {
					this.moveBuildings = (MoveBuildingTO[])_input.ReadObjects(typeof(MoveBuildingTO));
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
			// A null or empty list writes nothing. When the key is absent, the reader keeps the
			// initial empty array instead of null.
			if (this.moveBuildings != null && this.moveBuildings.Length > 0) {
				_output.Write(1, this.moveBuildings);
			}
		}
	}
}
