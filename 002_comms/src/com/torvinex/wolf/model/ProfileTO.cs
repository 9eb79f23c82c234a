/*
 * Holds a player's core profile: identity strings, name id, flag, level, league, resources,
 * alliance role, battle stage, four long timestamps and a debug flag. ReadKey assigns each of the
 * fifteen keys. Write emits them in the same key order when they differ from their defaults.
 */
using System;
using com.torvinex.wolf.config;
using raksha;

namespace com.torvinex.wolf.model
{
	public class ProfileTO : RakshaItem {

		// Members
		public string clide = "";
		public string name = "";
		public int nameId;
		public string faction = "";
		/// <summary>
		/// flag is a nested PersonalFlag record, decoded with ReadObject and written only when
		/// non-null.
		/// </summary>
		public PersonalFlag flag;
		public int level;
		public int league;
		/// <summary>
		/// resources starts as an empty array and is replaced whole when key 8 arrives.
		/// </summary>
		public Resource[] resources = new Resource[0];
		public string allianceRole = "";
		public int battleStage;
		public long lastPollTime;
		public long previousOnlineTime;
		public long lastLoginTimestamp;
		public long registrationTimestamp;
		/// <summary>
		/// debug is written only when true. False and an absent key both read back as false.
		/// </summary>
		public bool debug;

		public ProfileTO()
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
				// field: nameId
				case 3: {
					this.nameId = _input.ReadInt();
					break;
				}
				// field: faction
				case 4: {
					this.faction = _input.ReadString();
					break;
				}
				// field: flag
				case 5: {
					this.flag = (PersonalFlag)_input.ReadObject(typeof(PersonalFlag));
					break;
				}
				// field: level
				case 6: {
					this.level = _input.ReadInt();
					break;
				}
				// field: league
				case 7: {
					this.league = _input.ReadInt();
					break;
				}
				// field: resources
				case 8: {
					this.resources = (Resource[])_input.ReadObjects(typeof(Resource));
					break;
				}
				// field: allianceRole
				case 9: {
					this.allianceRole = _input.ReadString();
					break;
				}
				// field: battleStage
				case 10: {
					this.battleStage = _input.ReadInt();
					break;
				}
				// field: lastPollTime
				case 11: {
					this.lastPollTime = _input.ReadLong();
					break;
				}
				// field: previousOnlineTime
				case 12: {
					this.previousOnlineTime = _input.ReadLong();
					break;
				}
				// field: lastLoginTimestamp
				case 13: {
					this.lastLoginTimestamp = _input.ReadLong();
					break;
				}
				// field: registrationTimestamp
				case 14: {
					this.registrationTimestamp = _input.ReadLong();
					break;
				}
				// field: debug
				case 15: {
					// ReadBool must stay paired with the bool Write overload used for key 15.
					this.debug = _input.ReadBool();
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
			// Each string is skipped when null or empty, so after a round trip either one arrives
			// as an empty string.
			if (!string.IsNullOrEmpty(this.clide)) {
				_output.Write(1, this.clide);
			}
			if (!string.IsNullOrEmpty(this.name)) {
				_output.Write(2, this.name);
			}
			if (this.nameId != 0) {
				_output.Write(3, this.nameId);
			}
			if (!string.IsNullOrEmpty(this.faction)) {
				_output.Write(4, this.faction);
			}
			if (this.flag != null) {
				_output.Write(5, this.flag);
			}
			if (this.level != 0) {
				_output.Write(6, this.level);
			}
			if (this.league != 0) {
				_output.Write(7, this.league);
			}
			// A null or empty resources array is not sent; the reader then keeps its empty initial
			// array.
			if (this.resources != null && this.resources.Length > 0) {
				_output.Write(8, this.resources);
			}
			if (!string.IsNullOrEmpty(this.allianceRole)) {
				_output.Write(9, this.allianceRole);
			}
			if (this.battleStage != 0) {
				_output.Write(10, this.battleStage);
			}
			if (this.lastPollTime != 0) {
				_output.Write(11, this.lastPollTime);
			}
			if (this.previousOnlineTime != 0) {
				_output.Write(12, this.previousOnlineTime);
			}
			if (this.lastLoginTimestamp != 0) {
				_output.Write(13, this.lastLoginTimestamp);
			}
			if (this.registrationTimestamp != 0) {
				_output.Write(14, this.registrationTimestamp);
			}
			if (this.debug) {
				_output.Write(15, this.debug);
			}
		}
	}
}
