using System;
using raksha;

namespace com.torvinex.wolf.model
{
	public class ChatTO : RakshaItem {

		public enum Scope
		{
			GLOBAL = 0,
			SECTOR = 1,
			SOCIAL = 2,
			ALLIANCE = 3,
			ALLIANCE_APPLICATION = 4,
			RECRUITMENT = 5,
			WHISPER = 6,
			KINGDOMS = ALLIANCE
		}

		public ChatTO()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				default: {
					// Read the value and do nothing with it.
					_input.Skip();
					break;
				}
			} // switch
		}

		public override void Write(ProtoOutput _output)
		{
		}
	}
}
