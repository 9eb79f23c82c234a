/*
 * Extends RequirementTemplate with a quantity range, a building selector and an onCanvas flag,
 * using keys 3 to 5 on top of whatever the base class handles.
 */
using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class BuildingRequirement : RequirementTemplate {

		// Members
		public IntRange quantityRequired;
		public BuildingSelector selector;
		public bool onCanvas;

		public BuildingRequirement()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: quantityRequired
				case 3: {
					this.quantityRequired = (IntRange)_input.ReadObject(typeof(IntRange));
					break;
				}
				// field: selector
				case 4: {
					this.selector = (BuildingSelector)_input.ReadObject(typeof(BuildingSelector));
					break;
				}
				// field: onCanvas
				case 5: {
					this.onCanvas = _input.ReadBool();
					break;
				}
				default: {
					// Any key not listed goes to RequirementTemplate.ReadKey, so these key numbers
					// must stay distinct from those the base reads.
					base.ReadKey(_key, _input);
					break;
				}
			} // switch
		}

		public override void Write(ProtoOutput _output)
		{
			// Base fields are written first, then this class's keys.
			base.Write(_output);
			if (this.quantityRequired != null) {
				_output.Write(3, this.quantityRequired);
			}
			if (this.selector != null) {
				_output.Write(4, this.selector);
			}
			if (this.onCanvas) {
				_output.Write(5, this.onCanvas);
			}
		}
	}
}
