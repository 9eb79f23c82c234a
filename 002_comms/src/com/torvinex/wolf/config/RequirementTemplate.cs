/*
 * Base of the requirement types: holds an id under key 2, written after the base class's fields,
 * and provides ReadAndCreate, which builds one from input through Create<RequirementTemplate>.
 */
using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class RequirementTemplate : DerivedRakshaItem {

		// Members
		public string id = "";

		public RequirementTemplate()
		{
		}

		public RequirementTemplate(RakshaRoot root) : base(root)
		{
		}

		public static RequirementTemplate ReadAndCreate(ProtoInput _input) {
			return Create<RequirementTemplate>(_input);
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: id
				case 2: {
					this.id = _input.ReadString();
					break;
				}
				// Subclasses send unknown keys here, so any key neither they nor this class handle
				// is skipped.
				default: {
					// Read the value and do nothing with it.
					_input.Skip();
					break;
				}
			} // switch
		}

		public override void Write(ProtoOutput _output)
		{
			base.Write(_output);
			if (!string.IsNullOrEmpty(this.id)) {
				_output.Write(2, this.id);
			}
		}
	}
}
