/*
 * Requires a contest type and a list of stage types, adding keys 3 and 4 to RequirementTemplate.
 */
using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class ContestRequirement : RequirementTemplate {

		// Members
		public ContestType contestType;
		public ContestStageType[] requiredStages = new ContestStageType[0];

		public ContestRequirement()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: contestType
				case 3: {
					this.contestType = (ContestType)_input.ReadInt();
					break;
				}
				// field: requiredStages
				case 4: {
					// Key 4 carries one stage per entry, so each occurrence appends to the array
					// instead of replacing it. Example: entries 2 then 3 give [PRE, INPROGRESS].
					var _items = new System.Collections.Generic.List<ContestStageType>(this.requiredStages);
					_items.Add((ContestStageType)_input.ReadInt());
					this.requiredStages = _items.ToArray();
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
			// WAR is the zero value, so a WAR requirement writes no key 3 and reads back as WAR.
			if (this.contestType != default(ContestType)) {
				_output.Write(3, (int)this.contestType);
			}
			if (this.requiredStages != null) {
				foreach (var _item in this.requiredStages) {
					_output.Write(4, (int)_item);
				}
			}
		}
	}
}
