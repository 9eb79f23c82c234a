/*
 * Names an entity by an entity id, a template id and a nested BuildingSelector, any of which may
 * be absent. Each one is read from its own key and written only when non-empty or non-null.
 */
using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class EntitySelector : RakshaItem {

		// Members
		public string entityId = "";
		public string templateId = "";
		public BuildingSelector building;

		public EntitySelector()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: entityId
				case 1: {
					this.entityId = _input.ReadString();
					break;
				}
				// field: templateId
				case 2: {
					this.templateId = _input.ReadString();
					break;
				}
				// field: building
				case 3: {
					// building stays null unless key 3 is present in the stream.
					this.building = (BuildingSelector)_input.ReadObject(typeof(BuildingSelector));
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
			if (!string.IsNullOrEmpty(this.entityId)) {
				_output.Write(1, this.entityId);
			}
			if (!string.IsNullOrEmpty(this.templateId)) {
				_output.Write(2, this.templateId);
			}
			if (this.building != null) {
				_output.Write(3, this.building);
			}
		}
	}
}
