/*
 * Carries an array of AllianceTO under key 1. The array is read through ReadObjects and written
 * only when non-empty.
 */
using System;
using com.torvinex.wolf.model;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class RespGetAllianceRecommendations : RakshaItem {

		// Members
		public AllianceTO[] alliances = new AllianceTO[0];

		public RespGetAllianceRecommendations()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: alliances
				case 1: {
					this.alliances = (AllianceTO[])_input.ReadObjects(typeof(AllianceTO));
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
			if (this.alliances != null && this.alliances.Length > 0) {
				// Null and empty arrays both produce no key, and a reader keeps the empty
				// initializer in either case.
				_output.Write(1, this.alliances);
			}
		}
	}
}
