/*
 * A requirement that refers to one client chest by id at key 3, on top of the RequirementTemplate
 * fields handled by the base ReadKey and Write. The clientChest property fetches the template
 * through GameConfig.GetClientChestById and reuses it until _IsPropertyDirty reports it stale.
 */
using System;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class ChestRequirement : RequirementTemplate {

		// Members
		public string clientChest_id = "";

		private ClientChestTemplate _clientChest;

		[JsonIgnore]
		public ClientChestTemplate clientChest
		{
			get {
				if (_IsPropertyDirty(_clientChest, clientChest_id)) {
					_clientChest = GetDb<GameConfig>().GetClientChestById(clientChest_id);
				}
				return _clientChest;
			}
		}

		public ChestRequirement()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: clientChest_id
				case 3: {
					this.clientChest_id = _input.ReadString();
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
			if (!string.IsNullOrEmpty(this.clientChest_id)) {
				_output.Write(3, this.clientChest_id);
			}
		}
	}
}
