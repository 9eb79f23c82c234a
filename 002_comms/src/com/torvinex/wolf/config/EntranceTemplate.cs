/*
 * Wraps a single optional FormChangeTemplate under key 1. It is read as a nested object and
 * written only when not null, so an absent key leaves changeForm null.
 */
using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class EntranceTemplate : RakshaItem {

		// Members
		public FormChangeTemplate changeForm;

		public EntranceTemplate()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: changeForm
				case 1: {
					this.changeForm = (FormChangeTemplate)_input.ReadObject(typeof(FormChangeTemplate));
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
			if (this.changeForm != null) {
				_output.Write(1, this.changeForm);
			}
		}
	}
}
