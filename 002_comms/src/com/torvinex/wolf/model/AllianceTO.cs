using System;
using com.torvinex.wolf.config;
using raksha;

namespace com.torvinex.wolf.model
{
	public class AllianceTO : RakshaItem {

		// Members
		public string id = "";
		public string name = "";
		public AllianceFlag flag;
		public string faction = "";
		public int honor;
		public int level;
		public int warsWon;
		public ulong modifyTime;

		public enum AllianceType
		{
			OPEN = 0,
			Open = OPEN
		}

		public AllianceTO()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: id
				case 1: {
					this.id = _input.ReadString();
					break;
				}
				// field: name
				case 2: {
					this.name = _input.ReadString();
					break;
				}
				// field: flag
				case 3: {
					this.flag = (AllianceFlag)_input.ReadObject(typeof(AllianceFlag));
					break;
				}
				// field: faction
				case 4: {
					this.faction = _input.ReadString();
					break;
				}
				// field: honor
				case 5: {
					this.honor = _input.ReadInt();
					break;
				}
				// field: level
				case 6: {
					this.level = _input.ReadInt();
					break;
				}
				// field: warsWon
				case 7: {
					this.warsWon = _input.ReadInt();
					break;
				}
				// field: modifyTime
				case 8: {
					this.modifyTime = _input.ReadUlong();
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
			if (!string.IsNullOrEmpty(this.name)) {
				_output.Write(2, this.name);
			}
			if (this.flag != null) {
				_output.Write(3, this.flag);
			}
			if (!string.IsNullOrEmpty(this.faction)) {
				_output.Write(4, this.faction);
			}
			if (this.honor != 0) {
				_output.Write(5, this.honor);
			}
			if (this.level != 0) {
				_output.Write(6, this.level);
			}
			if (this.warsWon != 0) {
				_output.Write(7, this.warsWon);
			}
			if (this.modifyTime != 0) {
				_output.Write(8, this.modifyTime);
			}
		}
	}
}
