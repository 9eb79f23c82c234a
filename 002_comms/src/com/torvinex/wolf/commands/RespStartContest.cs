/*
 * Pairs a StartStatus value with a ContestTO under keys 1 and 2. The status is written only when
 * it is nonzero, and the contest only when it is non-null.
 */
using System;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class RespStartContest : RakshaItem {

		// Members
		public StartStatus status;
		public ContestTO contest;

		public RespStartContest()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: status
				case 1: {
					this.status = (StartStatus)_input.ReadInt();
					break;
				}
				// field: contest
				case 2: {
					this.contest = (ContestTO)_input.ReadObject(typeof(ContestTO));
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
			// A status whose integer value is 0 is omitted, and a reader missing key 1 also ends
			// with 0, so both sides agree on that value.
			if (this.status != 0) {
				_output.Write(1, (int)this.status);
			}
			if (this.contest != null) {
				_output.Write(2, this.contest);
			}
		}
	}
}
