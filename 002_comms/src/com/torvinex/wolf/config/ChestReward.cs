/*
 * A reward granting a quantity of one client chest. It stores a chest id at key 3 and a count at
 * key 4, after the BaseReward fields, which the base class reads and writes first.
 */
using System;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class ChestReward : BaseReward {

		// Members
		public string chestId_id = "";
		public int quantity;

		private ClientChestTemplate _chestId;

		[JsonIgnore]
		public ClientChestTemplate chestId
		{
			get {
				if (_IsPropertyDirty(_chestId, chestId_id)) {
					_chestId = GetDb<GameConfig>().GetClientChestById(chestId_id);
				}
				return _chestId;
			}
		}

		public ChestReward()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: chestId_id
				case 3: {
					this.chestId_id = _input.ReadString();
					break;
				}
				// field: quantity
				case 4: {
					this.quantity = _input.ReadInt();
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
			if (!string.IsNullOrEmpty(this.chestId_id)) {
				_output.Write(3, this.chestId_id);
			}
			// A quantity of 0 is not written and reads back as 0.
			if (this.quantity != 0) {
				_output.Write(4, this.quantity);
			}
		}
	}
}
