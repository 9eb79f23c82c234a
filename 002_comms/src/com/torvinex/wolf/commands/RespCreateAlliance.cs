/*
 * Carries an alliance id string under key 1 and an AllianceTO under key 2. Each is written only
 * when it is not empty or null.
 */
using System;
using com.torvinex.wolf.model;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class RespCreateAlliance : RakshaItem {

		// Members
		public string allianceId = "";
		public AllianceTO alliance;

		public RespCreateAlliance()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: allianceId
				case 1: {
					this.allianceId = _input.ReadString();
					break;
				}
				// field: alliance
				case 2: {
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
			// The id and the object are written independently. A reader may receive one without
			// the other, so it must not assume both are present.
			if (!string.IsNullOrEmpty(this.allianceId)) {
				_output.Write(1, this.allianceId);
			}
			if (this.alliance != null) {
				_output.Write(2, this.alliance);
			}
		}
	}
}
