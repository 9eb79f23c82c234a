/*
 * A ClientContext with a dialog class name and a content string under keys 2 and 3; every other
 * key goes to ClientContext.
 */
using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class DialogTypeContext : ClientContext {

		// Members
		public string dialogClass = "";
		public string content = "";

		public DialogTypeContext()
		{
		}

		/// <summary>
		/// Forwards root to the ClientContext constructor; the parameterless constructor passes
		/// none.
		/// </summary>
		public DialogTypeContext(RakshaRoot root) : base(root)
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: dialogClass
				case 2: {
					this.dialogClass = _input.ReadString();
					break;
				}
				// field: content
				case 3: {
					this.content = _input.ReadString();
					break;
				}
				default: {
					base.ReadKey(_key, _input);
					break;
				}
			} // switch
		}

		/// <summary>
		/// Base fields first, then dialogClass and content when non-empty.
		/// </summary>
		public override void Write(ProtoOutput _output)
		{
			base.Write(_output);
			if (!string.IsNullOrEmpty(this.dialogClass)) {
				_output.Write(2, this.dialogClass);
			}
			if (!string.IsNullOrEmpty(this.content)) {
				_output.Write(3, this.content);
			}
		}
	}
}
