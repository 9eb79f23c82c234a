/*
 * Carries a chat message, a BaseAction array, a ChatTO.Scope and a recipient clide as fields 1 to
 * 4. Write leaves out empty strings, null or empty actions and a zero scope.
 */
using System;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class ReqSendChat : RakshaItem {

		// Members
		public string message = "";
		public BaseAction[] actions = new BaseAction[0];
		public ChatTO.Scope scope;
		public string recipientClide = "";

		public ReqSendChat()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: message
				case 1: {
					this.message = _input.ReadString();
					break;
				}
				// field: actions
				case 2: {
					// Actions are built through BaseAction.ReadAndCreate and replace the whole
					// array.
					this.actions = (BaseAction[])_input.ReadObjects(typeof(BaseAction), BaseAction.ReadAndCreate);
					break;
				}
				// field: scope
				case 3: {
					// The int is cast to ChatTO.Scope without validation.
					this.scope = (ChatTO.Scope)_input.ReadInt();
					break;
				}
				// field: recipientClide
				case 4: {
					this.recipientClide = _input.ReadString();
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
			if (!string.IsNullOrEmpty(this.message)) {
				_output.Write(1, this.message);
			}
			if (this.actions != null && this.actions.Length > 0) {
				_output.Write(2, this.actions);
			}
			// Comparing with 0 matches the enum's default, so the default scope is never sent and
			// the reader keeps the same default.
			if (this.scope != 0) {
				_output.Write(3, (int)this.scope);
			}
			if (!string.IsNullOrEmpty(this.recipientClide)) {
				_output.Write(4, this.recipientClide);
			}
		}
	}
}
