/*
 * Wraps one AllianceTO as a search result under key 1; unknown keys are skipped, and a null
 * alliance is not written, so it stays null after reading.
 */
using System;
using com.torvinex.wolf.config;
using raksha;

namespace com.torvinex.wolf.model
{
	public class AllianceSearchTO : RakshaItem {

		// Members
		public AllianceTO alliance;

		public AllianceSearchTO()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: alliance
				case 1: {
					this.alliance = (AllianceTO)_input.ReadObject(typeof(AllianceTO));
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
			if (this.alliance != null) {
				_output.Write(1, this.alliance);
			}
		}
	}
}
