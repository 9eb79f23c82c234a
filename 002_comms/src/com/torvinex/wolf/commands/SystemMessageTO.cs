/*
 * Carries a Scope, two strings and an expiry under keys 1 to 4, with ReadKey filling them and
 * Write sending them. Write leaves out each field at its initial value (GLOBAL, empty string, 0),
 * and a missing key leaves that same value, so GLOBAL is never sent yet always reads back.
 */
using System;
using com.torvinex.wolf.config;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class SystemMessageTO : RakshaItem {

		// Members
		public Scope scope;
		public string langKey = "";
		public string fallbackText = "";
		public long expiry;

		public enum Scope
		{
			GLOBAL = 0,
			ONLY_ME = 1,
			EVERYONE = 2
		}

		public SystemMessageTO()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: scope
				case 1: {
					// The cast accepts any integer, so a value outside 0 to 2 is kept as an
					// unnamed Scope value rather than rejected.
					this.scope = (Scope)_input.ReadInt();
					break;
				}
				// field: langKey
				case 2: {
					this.langKey = _input.ReadString();
					break;
				}
				// field: fallbackText
				case 3: {
					this.fallbackText = _input.ReadString();
					break;
				}
				// field: expiry
				case 4: {
					this.expiry = _input.ReadLong();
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
			if (this.scope != default(Scope)) {
				_output.Write(1, (int)this.scope);
			}
			if (!string.IsNullOrEmpty(this.langKey)) {
				_output.Write(2, this.langKey);
			}
			if (!string.IsNullOrEmpty(this.fallbackText)) {
				_output.Write(3, this.fallbackText);
			}
			if (this.expiry != 0) {
				_output.Write(4, this.expiry);
			}
		}
	}
}
