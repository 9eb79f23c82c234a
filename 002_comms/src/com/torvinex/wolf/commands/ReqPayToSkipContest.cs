/*
 * Carries a contest id and a Resource through ProtoInput and ProtoOutput. ReadKey assigns one
 * member per field number, and Write emits the same numbers 1 and 2, so the two methods must
 * change together.
 */
using System;
using com.torvinex.wolf.config;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class ReqPayToSkipContest : RakshaItem {

		// Members
		public string contestId = "";
		public Resource spent;

		public ReqPayToSkipContest()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: contestId
				case 1: {
					this.contestId = _input.ReadString();
					break;
				}
				// field: spent
				case 2: {
					this.spent = (Resource)_input.ReadObject(typeof(Resource));
					break;
				}
				// Any field number not listed is consumed through Skip rather than stored.
				default: {
					// Read the value and do nothing with it.
					_input.Skip();
					break;
				}
			} // switch
		}

		public override void Write(ProtoOutput _output)
		{
			if (!string.IsNullOrEmpty(this.contestId)) {
				_output.Write(1, this.contestId);
			}
			if (this.spent != null) {
				_output.Write(2, this.spent);
			}
		}
	}
}
