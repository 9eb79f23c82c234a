/*
 * Holds one chat message: its id, scope, sender details and flag, recipient, text, and any
 * attached actions. ReadKey and Write convert it to and from the keyed stream. Write skips default
 * values, so a GLOBAL-scope message sends no key 2 and the reader falls back to scope 0. The
 * actions array is built through the BaseAction.ReadAndCreate factory, so each element is whatever
 * instance that factory returns.
 */
using System;
using com.torvinex.wolf.config;
using raksha;

namespace com.torvinex.wolf.model
{
	public class ChatTO : RakshaItem {

		// Members
		public string id = "";
		public Scope scope;
		public string senderClide = "";
		public string senderName = "";
		public PersonalFlag senderFlag;
		public string recipientClide = "";
		public string message = "";
		public BaseAction[] actions = new BaseAction[0];

		/// <summary>
		/// KINGDOMS shares value 3 with ALLIANCE, so the two names compare equal and are written as
		/// the same integer.
		/// </summary>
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
				// field: id
				case 1: {
					this.id = _input.ReadString();
					break;
				}
				// field: scope
				case 2: {
					// Any integer is cast and kept as it is, even one with no Scope name.
					this.scope = (Scope)_input.ReadInt();
					break;
				}
				// field: senderClide
				case 3: {
					this.senderClide = _input.ReadString();
					break;
				}
				// field: senderName
				case 4: {
					this.senderName = _input.ReadString();
					break;
				}
				// field: senderFlag
				case 5: {
					this.senderFlag = (PersonalFlag)_input.ReadObject(typeof(PersonalFlag));
					break;
				}
				// field: recipientClide
				case 6: {
					this.recipientClide = _input.ReadString();
					break;
				}
				// field: message
				case 7: {
					this.message = _input.ReadString();
					break;
				}
				// field: actions
				case 8: {
					// Unlike the plain typed arrays, this one passes BaseAction.ReadAndCreate to
					// ReadObjects to produce each element.
					this.actions = (BaseAction[])_input.ReadObjects(typeof(BaseAction), BaseAction.ReadAndCreate);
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
			if (!string.IsNullOrEmpty(this.id)) {
				_output.Write(1, this.id);
			}
			// Scope 0 (GLOBAL) is not written; because that is also the field's default, reading
			// it back still gives GLOBAL.
			if (this.scope != 0) {
				_output.Write(2, (int)this.scope);
			}
			if (!string.IsNullOrEmpty(this.senderClide)) {
				_output.Write(3, this.senderClide);
			}
			if (!string.IsNullOrEmpty(this.senderName)) {
				_output.Write(4, this.senderName);
			}
			if (this.senderFlag != null) {
				_output.Write(5, this.senderFlag);
			}
			if (!string.IsNullOrEmpty(this.recipientClide)) {
				_output.Write(6, this.recipientClide);
			}
			if (!string.IsNullOrEmpty(this.message)) {
				_output.Write(7, this.message);
			}
			if (this.actions != null && this.actions.Length > 0) {
				_output.Write(8, this.actions);
			}
		}
	}
}
