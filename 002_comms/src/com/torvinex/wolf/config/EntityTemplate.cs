using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class EntityTemplate : DerivedRakshaItem {

		// Members
		public string id = "";
		public string name = "";
		public string description = "";
		public int level;
		public int hp;
		public string[] tags = new string[0];

		public EntityTemplate()
		{
		}

		public EntityTemplate(RakshaRoot root) : base(root)
		{
		}

		public static EntityTemplate ReadAndCreate(ProtoInput _input) {
			return Create<EntityTemplate>(_input);
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: id
				case 2: {
					this.id = _input.ReadString();
					break;
				}
				// field: name
				case 3: {
					this.name = _input.ReadString();
					break;
				}
				// field: description
				case 4: {
					this.description = _input.ReadString();
					break;
				}
				// field: level
				case 5: {
					this.level = _input.ReadInt();
					break;
				}
				// field: hp
				case 6: {
					this.hp = _input.ReadInt();
					break;
				}
				// field: tags
				case 7: {
					this.tags = _input.ReadStrings();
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
			base.Write(_output);
			if (!string.IsNullOrEmpty(this.id)) {
				_output.Write(2, this.id);
			}
			if (!string.IsNullOrEmpty(this.name)) {
				_output.Write(3, this.name);
			}
			if (!string.IsNullOrEmpty(this.description)) {
				_output.Write(4, this.description);
			}
			if (this.level != 0) {
				_output.Write(5, this.level);
			}
			if (this.hp != 0) {
				_output.Write(6, this.hp);
			}
			_output.Write(7, this.tags);
		}
	}
}
