/*
 * Describes one alliance member by clide, name, role string, PersonalFlag and honor, mapped to
 * keys 1 to 5 for reading and writing.
 */
using System;
using com.torvinex.wolf.config;
using raksha;

namespace com.torvinex.wolf.model
{
	public class AllianceMemberTO : RakshaItem {

		// Members
		public string clide = "";
		public string name = "";
		/// <summary>
		/// role is a free string, not an enum, so any value the stream carries is kept as it is.
		/// </summary>
		public string role = "";
		public PersonalFlag flag;
		public int honor;

		public AllianceMemberTO()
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
				// field: role
				case 3: {
					this.role = _input.ReadString();
					break;
				}
				// field: flag
				case 4: {
					this.flag = (PersonalFlag)_input.ReadObject(typeof(PersonalFlag));
					break;
				}
				// field: honor
				case 5: {
					this.honor = _input.ReadInt();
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
			if (!string.IsNullOrEmpty(this.role)) {
				_output.Write(3, this.role);
			}
			// A null flag is omitted and stays null after reading, while the string fields fall
			// back to empty, so among these fields only flag needs a null check.
			if (this.flag != null) {
				_output.Write(4, this.flag);
			}
			if (this.honor != 0) {
				_output.Write(5, this.honor);
			}
		}
	}
}
