/*
 * Holds one battle zone's config and converts it to and from the keyed wire format. ReadKey fills
 * one field per numeric key, and Write emits only the non-default fields under the same numbers.
 */
using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class BattleZoneTemplate : RakshaItem {

		// Members
		public string id = "";
		public Resource battleCost;
		/// <summary>
		/// Starts as an empty array, and Write passes it on even when empty. A read replaces the
		/// whole array, building each item through BaseReward.ReadAndCreate.
		/// </summary>
		public BaseReward[] rewards = new BaseReward[0];
		public float xpMultiplier;
		public float power;

		public BattleZoneTemplate()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: id
				case 1: {
					this.id = _input.ReadString();
					break;
				}
				// field: battleCost
				case 2: {
					this.battleCost = (Resource)_input.ReadObject(typeof(Resource));
					break;
				}
				// field: rewards
				case 3: {
					this.rewards = (BaseReward[])_input.ReadObjects(typeof(BaseReward), BaseReward.ReadAndCreate);
					break;
				}
				// field: xpMultiplier
				case 4: {
					this.xpMultiplier = _input.ReadFloat();
					break;
				}
				// field: power
				case 5: {
					this.power = _input.ReadFloat();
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
			if (this.battleCost != null) {
				_output.Write(2, this.battleCost);
			}
			_output.Write(3, this.rewards);
			// A multiplier of 0 is left out, so a reader that finds no key 4 keeps the field's
			// default of 0.
			if (this.xpMultiplier != 0) {
				_output.Write(4, this.xpMultiplier);
			}
			if (this.power != 0) {
				_output.Write(5, this.power);
			}
		}
	}
}
