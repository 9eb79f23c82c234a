using System;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class ReqCompleteQuest : RakshaItem {

		// Members
		public string questId = "";

		public ReqCompleteQuest()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: questId
				case 1: {
					this.questId = _input.ReadString();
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
			if (!string.IsNullOrEmpty(this.questId)) {
				_output.Write(1, this.questId);
			}
		}
	}
}
