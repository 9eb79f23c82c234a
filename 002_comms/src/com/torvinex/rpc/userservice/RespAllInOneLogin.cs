/*
 * Carries the answer to an all-in-one login: an authenticationTicket with its expiryTime, the
 * cinta and clide strings, and a conflicts list. ReadKey and Write match members to keys 1 to 5,
 * and defaults are left out of the output.
 */
using System;
using raksha;

namespace com.torvinex.rpc.userservice
{
	public class RespAllInOneLogin : RakshaItem {

		// Members
		public string authenticationTicket = "";
		public long expiryTime;
		public string cinta = "";
		public string clide = "";
		public string[] conflicts = new string[0];

		public RespAllInOneLogin()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: authenticationTicket
				case 1: {
					this.authenticationTicket = _input.ReadString();
					break;
				}
				// field: expiryTime
				case 2: {
					this.expiryTime = _input.ReadLong();
					break;
				}
				// field: cinta
				case 3: {
					this.cinta = _input.ReadString();
					break;
				}
				// field: clide
				case 4: {
					this.clide = _input.ReadString();
					break;
				}
				// field: conflicts
				case 5: {
					// Assigns the whole array rather than appending, so only the last key 5
					// received survives.
					this.conflicts = _input.ReadStrings();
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
			if (!string.IsNullOrEmpty(this.authenticationTicket)) {
				_output.Write(1, this.authenticationTicket);
			}
			if (this.expiryTime != 0) {
				_output.Write(2, this.expiryTime);
			}
			if (!string.IsNullOrEmpty(this.cinta)) {
				_output.Write(3, this.cinta);
			}
			if (!string.IsNullOrEmpty(this.clide)) {
				_output.Write(4, this.clide);
			}
			// A null array and an empty one are both skipped, so either reads back as the empty
			// initial array.
			if (this.conflicts != null && this.conflicts.Length > 0) {
				_output.Write(5, this.conflicts);
			}
		}
	}
}
