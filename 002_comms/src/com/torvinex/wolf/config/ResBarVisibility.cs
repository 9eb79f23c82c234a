/*
 * Pairs a ResourceType with a RequirementTemplate under keys 1 and 2; the requirement is read
 * through RequirementTemplate.ReadAndCreate.
 */
using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class ResBarVisibility : RakshaItem {

		// Members
		public ResourceType type;
		public RequirementTemplate requirement;

		public ResBarVisibility()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: type
				case 1: {
					this.type = (ResourceType)_input.ReadInt();
					break;
				}
				// field: requirement
				case 2: {
					this.requirement = RequirementTemplate.ReadAndCreate(_input);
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
			// The default ResourceType and a null requirement are both left out, and read back as
			// the same default and null.
			if (this.type != default(ResourceType)) {
				_output.Write(1, (int)this.type);
			}
			if (this.requirement != null) {
				_output.Write(2, this.requirement);
			}
		}
	}
}
