/*
 * Bundles a named trigger: its world events, a single requirement, a list of requirements, and
 * actions. Unlike the plain element types elsewhere, events, requirements and actions are built
 * through their base type's ReadAndCreate. The arrays hold subclasses such as WorldDeployEvent and
 * WorldVariableAction.
 */
using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class WorldTrigger : RakshaItem {

		// Members
		public string name = "";
		public WorldEvent[] events = new WorldEvent[0];
		public RequirementTemplate requirement;
		public RequirementTemplate[] requirementList = new RequirementTemplate[0];
		public BaseAction[] actions = new BaseAction[0];

		public WorldTrigger()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: name
				case 1: {
					this.name = _input.ReadString();
					break;
				}
				// field: events
				case 2: {
					this.events = (WorldEvent[])_input.ReadObjects(typeof(WorldEvent), WorldEvent.ReadAndCreate);
					break;
				}
				// field: requirement
				case 3: {
					// The single requirement is made directly by the factory, not through
					// ReadObject.
					this.requirement = RequirementTemplate.ReadAndCreate(_input);
					break;
				}
				// field: requirementList
				case 4: {
					this.requirementList = (RequirementTemplate[])_input.ReadObjects(typeof(RequirementTemplate), RequirementTemplate.ReadAndCreate);
					break;
				}
				// field: actions
				case 5: {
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
			if (!string.IsNullOrEmpty(this.name)) {
				_output.Write(1, this.name);
			}
			_output.Write(2, this.events);
			// Only requirement is null-checked; the three arrays are passed to Write as they are.
			if (this.requirement != null) {
				_output.Write(3, this.requirement);
			}
			_output.Write(4, this.requirementList);
			_output.Write(5, this.actions);
		}
	}
}
