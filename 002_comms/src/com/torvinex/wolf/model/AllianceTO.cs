/*
 * Holds one alliance's summary and converts it to and from a keyed binary stream through the
 * raksha ProtoInput and ProtoOutput types. ReadKey fills one field for each numbered key it is
 * given. Write emits the same numbers but leaves out any field still at its starting default, so a
 * reader keeps that field's initial value. The key number of every field has to match in both
 * methods, or values land in the wrong field on the other side.
 */
using System;
using com.torvinex.wolf.config;
using raksha;

namespace com.torvinex.wolf.model
{
	public class AllianceTO : RakshaItem {

		// Members
		public string id = "";
		public string name = "";
		/// <summary>
		/// Stays null unless key 3 is read; Write skips a null flag, so an absent flag and a null
		/// flag look the same on the wire.
		/// </summary>
		public AllianceFlag flag;
		public string faction = "";
		public int honor;
		public int level;
		public int warsWon;
		public ulong modifyTime;
		public AllianceType type;
		public string motd = "";
		public string motto = "";
		public int memberCount;
		public int leagueProgress;
		public int warStreak;
		public int warBestStreak;

		/// <summary>
		/// OPEN and Open share the value 0, so either name compares equal, and an alliance of that
		/// type sends no key 9.
		/// </summary>
		public enum AllianceType
		{
			OPEN = 0,
			Open = OPEN,
			CLOSED = 1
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
				// field: type
				case 9: {
					// The integer is cast without any check, so a number with no name here is kept
					// as that raw value.
					this.type = (AllianceType)_input.ReadInt();
					break;
				}
				// field: motd
				case 10: {
					this.motd = _input.ReadString();
					break;
				}
				// field: motto
				case 11: {
					this.motto = _input.ReadString();
					break;
				}
				// field: memberCount
				case 12: {
					this.memberCount = _input.ReadInt();
					break;
				}
				// field: leagueProgress
				case 13: {
					this.leagueProgress = _input.ReadInt();
					break;
				}
				// field: warStreak
				case 14: {
					this.warStreak = _input.ReadInt();
					break;
				}
				// field: warBestStreak
				case 15: {
					this.warBestStreak = _input.ReadInt();
					break;
				}
				// Any key not listed above is consumed and dropped, leaving every field as it was.
				default: {
					// Read the value and do nothing with it.
					_input.Skip();
					break;
				}
			} // switch
		}

		/// <summary>
		/// Each check skips a value equal to its default. For example, honor 0 sends no key 5, and
		/// the reader then keeps honor at 0. A null string is also skipped, so it reads back as ""
		/// rather than null.
		/// </summary>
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
			if (this.type != 0) {
				_output.Write(9, (int)this.type);
			}
			if (!string.IsNullOrEmpty(this.motd)) {
				_output.Write(10, this.motd);
			}
			if (!string.IsNullOrEmpty(this.motto)) {
				_output.Write(11, this.motto);
			}
			if (this.memberCount != 0) {
				_output.Write(12, this.memberCount);
			}
			if (this.leagueProgress != 0) {
				_output.Write(13, this.leagueProgress);
			}
			if (this.warStreak != 0) {
				_output.Write(14, this.warStreak);
			}
			if (this.warBestStreak != 0) {
				_output.Write(15, this.warBestStreak);
			}
		}
	}
}
