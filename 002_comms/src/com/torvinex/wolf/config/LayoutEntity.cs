/*
 * One placed entity in a layout, a building or a troop per LayoutEntityType, with a numeric id, an
 * entity id string, an owner, x and y coordinates and optional building state. Each field is
 * written only when it is not at its default, and ReadKey restores keys 1 to 7, skipping any
 * others.
 */
using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class LayoutEntity : RakshaItem {

		// Members
		public uint id;
		public string entityId = "";
		public LayoutEntityType type;
		public int owner;
		public int x;
		public int y;
		public BuildingState building;

		public LayoutEntity()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: id
				case 1: {
					// Read with ReadUint to match the field's uint type.
					this.id = _input.ReadUint();
					break;
				}
				// field: entityId
				case 2: {
					this.entityId = _input.ReadString();
					break;
				}
				// field: type
				case 3: {
					this.type = (LayoutEntityType)_input.ReadInt();
					break;
				}
				// field: owner
				case 4: {
					this.owner = _input.ReadInt();
					break;
				}
				// field: x
				case 5: {
					this.x = _input.ReadInt();
					break;
				}
				// field: y
				case 6: {
					this.y = _input.ReadInt();
					break;
				}
				// field: building
				case 7: {
					this.building = (BuildingState)_input.ReadObject(typeof(BuildingState));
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
			if (this.id != 0) {
				_output.Write(1, this.id);
			}
			if (!string.IsNullOrEmpty(this.entityId)) {
				_output.Write(2, this.entityId);
			}
			// BUILDING is the zero value, so a building writes no key 3 and reads back as BUILDING
			// by default; likewise an entity at x 0, y 5 writes only key 6 of the two coordinates.
			if (this.type != default(LayoutEntityType)) {
				_output.Write(3, (int)this.type);
			}
			if (this.owner != 0) {
				_output.Write(4, this.owner);
			}
			if (this.x != 0) {
				_output.Write(5, this.x);
			}
			if (this.y != 0) {
				_output.Write(6, this.y);
			}
			if (this.building != null) {
				_output.Write(7, this.building);
			}
		}
	}
}
