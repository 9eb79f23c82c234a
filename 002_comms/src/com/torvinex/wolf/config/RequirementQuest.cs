/*
 * A quest whose condition is one RequirementTemplate, stored under key 10; all other keys pass to
 * QuestTemplate.
 */
using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class RequirementQuest : QuestTemplate {

		// Members
		public RequirementTemplate requirement;

		public RequirementQuest()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: requirement
				case 10: {
					// ReadAndCreate builds the object through Create<RequirementTemplate>, not a
					// fixed type.
					this.requirement = RequirementTemplate.ReadAndCreate(_input);
					break;
				}
				default: {
					base.ReadKey(_key, _input);
					break;
				}
			} // switch
		}

		public override void Write(ProtoOutput _output)
		{
			base.Write(_output);
			if (this.requirement != null) {
				_output.Write(10, this.requirement);
			}
		}
	}
}
