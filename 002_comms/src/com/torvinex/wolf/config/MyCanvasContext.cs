/*
 * Client context that adds an edit mode flag, a BooleanOrDontCare selection state, a
 * BuildingSelector and a context tab number under keys 2 to 5, passing other keys to
 * ClientContext.
 */
using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class MyCanvasContext : ClientContext {

		// Members
		public bool editMode;
		public BooleanOrDontCare selected;
		public BuildingSelector buildingSelectedTest;
		public int contextTab;

		public MyCanvasContext()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: editMode
				case 2: {
					this.editMode = _input.ReadBool();
					break;
				}
				// field: selected
				case 3: {
					this.selected = (BooleanOrDontCare)_input.ReadInt();
					break;
				}
				// field: buildingSelectedTest
				case 4: {
					this.buildingSelectedTest = (BuildingSelector)_input.ReadObject(typeof(BuildingSelector));
					break;
				}
				// field: contextTab
				case 5: {
					this.contextTab = _input.ReadInt();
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
			// Base fields go first. Then a false flag, a zero-valued enum, a null selector and tab
			// 0 are each left out, and each reads back as that same default.
			base.Write(_output);
			if (this.editMode) {
				_output.Write(2, this.editMode);
			}
			if (this.selected != default(BooleanOrDontCare)) {
				_output.Write(3, (int)this.selected);
			}
			if (this.buildingSelectedTest != null) {
				_output.Write(4, this.buildingSelectedTest);
			}
			if (this.contextTab != 0) {
				_output.Write(5, this.contextTab);
			}
		}
	}
}
