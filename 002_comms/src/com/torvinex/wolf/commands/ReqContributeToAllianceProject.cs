/*
 * Records a contribution of amount to the alliance project template named by projectTemplateId,
 * with the time it was made. Zero amounts, zero times and empty template ids are left out when
 * writing.
 */
using System;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class ReqContributeToAllianceProject : RakshaItem {

		// Members
		public string projectTemplateId = "";
		public int amount;
		public long contributionTime;

		public ReqContributeToAllianceProject()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: projectTemplateId
				case 1: {
					this.projectTemplateId = _input.ReadString();
					break;
				}
				// field: amount
				case 2: {
					this.amount = _input.ReadInt();
					break;
				}
				// field: contributionTime
				case 3: {
					// contributionTime is a long read with ReadLong; this class does not fix its
					// units.
					this.contributionTime = _input.ReadLong();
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
			if (!string.IsNullOrEmpty(this.projectTemplateId)) {
				_output.Write(1, this.projectTemplateId);
			}
			if (this.amount != 0) {
				_output.Write(2, this.amount);
			}
			if (this.contributionTime != 0) {
				_output.Write(3, this.contributionTime);
			}
		}
	}
}
