/*
 * Client context for the alliance map that adds a throne-room open flag on key 2 and a throne-room
 * role id on key 3 on top of ClientContext's own fields. The role id is resolved to an
 * AllianceRole from GameConfig when first read.
 */
using System;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class AllianceMapContext : ClientContext {

		// Members
		public BooleanOrDontCare throneRoomOpen;
		public string throneRoomRole_id = "";

		private AllianceRole _throneRoomRole;

		[JsonIgnore]
		public AllianceRole throneRoomRole
		{
			get {
				if (_IsPropertyDirty(_throneRoomRole, throneRoomRole_id)) {
					_throneRoomRole = GetDb<GameConfig>().GetAllianceRoleConfigById(throneRoomRole_id);
				}
				return _throneRoomRole;
			}
		}

		public AllianceMapContext()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: throneRoomOpen
				case 2: {
					// The raw int is cast straight to BooleanOrDontCare, so a number with no named
					// member is still stored as that enum value.
					this.throneRoomOpen = (BooleanOrDontCare)_input.ReadInt();
					break;
				}
				// field: throneRoomRole_id
				case 3: {
					this.throneRoomRole_id = _input.ReadString();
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
			base.Write(_output);
			// The enum default is not written, so reading a stream without key 2 gives back that
			// same default.
			if (this.throneRoomOpen != default(BooleanOrDontCare)) {
				_output.Write(2, (int)this.throneRoomOpen);
			}
			if (!string.IsNullOrEmpty(this.throneRoomRole_id)) {
				_output.Write(3, this.throneRoomRole_id);
			}
		}
	}
}
