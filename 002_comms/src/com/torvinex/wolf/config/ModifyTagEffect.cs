/*
 * Holds two string lists, addTags at key 1 and removeTags at key 2, each read whole by
 * ReadStrings; any other key is skipped.
 */
using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class ModifyTagEffect : RakshaItem {

		// Members
		public string[] addTags = new string[0];
		public string[] removeTags = new string[0];

		public ModifyTagEffect()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: addTags
				case 1: {
					this.addTags = _input.ReadStrings();
					break;
				}
				// field: removeTags
				case 2: {
					this.removeTags = _input.ReadStrings();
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
			// Both lists are passed to the output on every call with no null or empty check, so
			// keys 1 and 2 go out even when a list has no entries.
			_output.Write(1, this.addTags);
			_output.Write(2, this.removeTags);
		}
	}
}
