/*
 * Attachment template with an id, an array of FactionPrefab entries and an array of KeyValuePair
 * animation aliases. It holds no id references to resolve, so it serializes only plain values and
 * nested objects.
 */
using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class AttachmentTemplate : RakshaItem {

		// Members
		public string id = "";
		public FactionPrefab[] factionPrefab = new FactionPrefab[0];
		public KeyValuePair[] animationAliases = new KeyValuePair[0];

		public AttachmentTemplate()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: id
				case 1: {
					this.id = _input.ReadString();
					break;
				}
				// field: factionPrefab
				case 2: {
					this.factionPrefab = (FactionPrefab[])_input.ReadObjects(typeof(FactionPrefab));
					break;
				}
				// field: animationAliases
				case 3: {
					this.animationAliases = (KeyValuePair[])_input.ReadObjects(typeof(KeyValuePair));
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
			// Both arrays are passed to Write whatever their length, while id is skipped when
			// empty.
			_output.Write(2, this.factionPrefab);
			_output.Write(3, this.animationAliases);
		}
	}
}
