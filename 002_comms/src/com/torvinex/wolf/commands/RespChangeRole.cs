/*
 * Reports the outcome of a role change as one enum under key 1.
 */
using System;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class RespChangeRole : RakshaItem {

		// Members
		public ChangeRoleStatus status;

		public enum ChangeRoleStatus
		{
			SUCCESS = 0,
			NOT_ALLOWED = 1
		}

		public RespChangeRole()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: status
				case 1: {
					this.status = (ChangeRoleStatus)_input.ReadInt();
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
			// SUCCESS is 0 and is skipped, so only NOT_ALLOWED puts key 1 in the output. A reader
			// that sees no key gets SUCCESS.
			if (this.status != default(ChangeRoleStatus)) {
				_output.Write(1, (int)this.status);
			}
		}
	}
}
