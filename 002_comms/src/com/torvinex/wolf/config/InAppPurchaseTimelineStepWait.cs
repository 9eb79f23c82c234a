/*
 * A timeline step that also carries a waitUntil requirement under key 6. Every other key goes to
 * InAppPurchaseTimelineStep.ReadKey, and Write adds key 6 after the base fields, only when
 * waitUntil is set.
 */
using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class InAppPurchaseTimelineStepWait : InAppPurchaseTimelineStep {

		// Members
		public RequirementTemplate waitUntil;

		public InAppPurchaseTimelineStepWait()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: waitUntil
				case 6: {
					this.waitUntil = RequirementTemplate.ReadAndCreate(_input);
					break;
				}
				default: {
					base.ReadKey(_key, _input);
					break;
				}
			} // switch
		}

		public override void Write(ProtoOutput _output)
		{
			base.Write(_output);
			if (this.waitUntil != null) {
				_output.Write(6, this.waitUntil);
			}
		}
	}
}
