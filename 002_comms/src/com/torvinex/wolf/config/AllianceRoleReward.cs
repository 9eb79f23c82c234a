/*
 * Reward that grants an alliance role, stored as role_id on key 3 after BaseReward's sourceType on
 * key 2. The role object is looked up from GameConfig when first read.
 */
using System;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class AllianceRoleReward : BaseReward {

		// Members
		public string role_id = "";

		private AllianceRole _role;

		[JsonIgnore]
		public AllianceRole role
		{
			get {
				if (_IsPropertyDirty(_role, role_id)) {
					_role = GetDb<GameConfig>().GetAllianceRoleConfigById(role_id);
				}
				return _role;
			}
		}

		public AllianceRoleReward()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: role_id
				case 3: {
					this.role_id = _input.ReadString();
					break;
				}
				// Any other key, including 2, goes to BaseReward so sourceType still loads.
				default: {
					base.ReadKey(_key, _input);
					break;
				}
			} // switch
		}

		public override void Write(ProtoOutput _output)
		{
			base.Write(_output);
			if (!string.IsNullOrEmpty(this.role_id)) {
				_output.Write(3, this.role_id);
			}
		}
	}
}
