using System;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class RespAbdicate : RakshaItem {

		// Members
		public AbdicateStatus status;

		public RespAbdicate()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: status
				case 1: {
					this.status = (AbdicateStatus)_input.ReadInt();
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
			if (this.status != default(AbdicateStatus)) {
				_output.Write(1, (int)this.status);
			}
		}
	}
}
