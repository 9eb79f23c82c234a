/*
 * Reports the result of a kick as a KickStatus under key 1.
 */
using System;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class RespKickMember : RakshaItem {

		// Members
		public KickStatus status;

		public enum KickStatus
		{
			Succeeded = 0
		}

		public RespKickMember()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: status
				case 1: {
					this.status = (KickStatus)_input.ReadInt();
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
			// KickStatus names only Succeeded = 0, the default, so Succeeded is never written.
			// Only a nonzero value cast into the enum would be written.
			if (this.status != default(KickStatus)) {
				_output.Write(1, (int)this.status);
			}
		}
	}
}
