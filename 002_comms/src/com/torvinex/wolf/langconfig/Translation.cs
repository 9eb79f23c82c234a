/*
 * One translation entry, an id plus string key/value pairs, found by id through
 * LangConfig.GetTranslationById.
 */
using System;
using raksha;
using com.torvinex.wolf.config;

namespace com.torvinex.wolf.langconfig
{
	public class Translation : RakshaItem {

		// Members
		public string id = "";
		public StringKeyStringValuePair[] values = new StringKeyStringValuePair[0];

		public Translation()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: id
				case 1: {
					this.id = _input.ReadString();
					break;
				}
				// field: values
				case 2: {
					this.values = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair));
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
			// An empty or null id is not written, so the entry comes back with the empty-string
			// default.
			if (!string.IsNullOrEmpty(this.id)) {
				_output.Write(1, this.id);
			}
			// values is written with no check, even when it has no elements.
			_output.Write(2, this.values);
		}
	}
}
