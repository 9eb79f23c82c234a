/*
 * Defines a contest by id and ContestType, with its stages read as one ContestStage array under
 * key 3. The id and type are written only when they are not defaults.
 */
using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class ContestTemplate : RakshaItem {

		// Members
		public string id = "";
		public ContestType type;
		public ContestStage[] stages = new ContestStage[0];

		public ContestTemplate()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: id
				case 1: {
					this.id = _input.ReadString();
					break;
				}
				// field: type
				case 2: {
					this.type = (ContestType)_input.ReadInt();
					break;
				}
				// field: stages
				case 3: {
					this.stages = (ContestStage[])_input.ReadObjects(typeof(ContestStage));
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
			if (!string.IsNullOrEmpty(this.id)) {
				_output.Write(1, this.id);
			}
			// WAR equals default(ContestType), so a WAR contest omits key 2 and a reader falls
			// back to WAR.
			if (this.type != default(ContestType)) {
				_output.Write(2, (int)this.type);
			}
			_output.Write(3, this.stages);
		}
	}
}
