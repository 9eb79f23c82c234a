/*
 * Holds one player's war standing as fields 1 to 7: clide, name, a PersonalFlag object and four
 * int counters. ReadKey fills the field for each key and skips unknown ones. Write omits empty
 * strings, a null flag and zero counters.
 */
using System;
using com.torvinex.wolf.config;
using raksha;

namespace com.torvinex.wolf.model
{
	public class WarPlayerProgressTO : RakshaItem {

		// Members
		public string clide = "";
		public string name = "";
		public PersonalFlag flag;
		public int wins;
		public int losses;
		public int morale;
		public int points;

		public WarPlayerProgressTO()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: clide
				case 1: {
					this.clide = _input.ReadString();
					break;
				}
				// field: name
				case 2: {
					this.name = _input.ReadString();
					break;
				}
				// field: flag
				case 3: {
					// The flag is a nested object read through ReadObject and cast, so field 3
					// holds a whole PersonalFlag rather than a scalar.
					this.flag = (PersonalFlag)_input.ReadObject(typeof(PersonalFlag));
					break;
				}
				// field: wins
				case 4: {
					this.wins = _input.ReadInt();
					break;
				}
				// field: losses
				case 5: {
					this.losses = _input.ReadInt();
					break;
				}
				// field: morale
				case 6: {
					this.morale = _input.ReadInt();
					break;
				}
				// field: points
				case 7: {
					this.points = _input.ReadInt();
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
			if (!string.IsNullOrEmpty(this.clide)) {
				_output.Write(1, this.clide);
			}
			if (!string.IsNullOrEmpty(this.name)) {
				_output.Write(2, this.name);
			}
			if (this.flag != null) {
				_output.Write(3, this.flag);
			}
			if (this.wins != 0) {
				_output.Write(4, this.wins);
			}
			// Zero counters are left out: a player with 0 wins and 3 losses sends field 5 but not
			// field 4, and wins reads back as 0.
			if (this.losses != 0) {
				_output.Write(5, this.losses);
			}
			if (this.morale != 0) {
				_output.Write(6, this.morale);
			}
			if (this.points != 0) {
				_output.Write(7, this.points);
			}
		}
	}
}
