/*
 * Carries an array of PlayerOnlineTO under key 1. The array is read with ReadObjects and written
 * only when non-empty.
 */
using System;
using com.torvinex.wolf.model;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class RespOnlineStatus : RakshaItem {

		// Members
		public PlayerOnlineTO[] onlineStatus = new PlayerOnlineTO[0];

		public RespOnlineStatus()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: onlineStatus
				case 1: {
					this.onlineStatus = (PlayerOnlineTO[])_input.ReadObjects(typeof(PlayerOnlineTO));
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
			if (this.onlineStatus != null && this.onlineStatus.Length > 0) {
				// When no entries are present, nothing is written, and the reader keeps an empty
				// array rather than null.
				_output.Write(1, this.onlineStatus);
			}
		}
	}
}
