/*
 * Carries lastGlobalChatId, the only handshake value, under key 1, omitted when null or empty.
 */
using System;
using com.torvinex.wolf.config;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class NotificationHandshakesTO : RakshaItem {

		// Members
		public string lastGlobalChatId = "";

		public NotificationHandshakesTO()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: lastGlobalChatId
				case 1: {
					this.lastGlobalChatId = _input.ReadString();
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
			// Null and empty are both skipped, so the reader ends with an empty string in either
			// case.
			if (!string.IsNullOrEmpty(this.lastGlobalChatId)) {
				_output.Write(1, this.lastGlobalChatId);
			}
		}
	}
}
