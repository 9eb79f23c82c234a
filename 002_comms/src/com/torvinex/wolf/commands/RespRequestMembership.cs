/*
 * Reports a membership request outcome as one enum under key 1.
 */
using System;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class RespRequestMembership : RakshaItem {

		// Members
		public RequestMembershipStatus status;

		public enum RequestMembershipStatus
		{
			Success = 0,
			Full = 1
		}

		public RespRequestMembership()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: status
				case 1: {
					this.status = (RequestMembershipStatus)_input.ReadInt();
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
			// Success is 0 and is never written, so only Full puts key 1 in the output. A reader
			// that sees no key 1 gets Success.
			if (this.status != default(RequestMembershipStatus)) {
				_output.Write(1, (int)this.status);
			}
		}
	}
}
