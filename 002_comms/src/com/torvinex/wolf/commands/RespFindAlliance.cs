/*
 * Carries search results as an array of AllianceSearchTO under key 1. The array is read in one
 * ReadObjects call and written only when it has elements.
 */
using System;
using com.torvinex.wolf.model;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class RespFindAlliance : RakshaItem {

		// Members
		public AllianceSearchTO[] allianceSearch = new AllianceSearchTO[0];

		public RespFindAlliance()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: allianceSearch
				case 1: {
					this.allianceSearch = (AllianceSearchTO[])_input.ReadObjects(typeof(AllianceSearchTO));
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
			// An empty result set sends no key at all. The reader then keeps its empty initializer
			// rather than null.
			if (this.allianceSearch != null && this.allianceSearch.Length > 0) {
				_output.Write(1, this.allianceSearch);
			}
		}
	}
}
