/*
 * Carries a battle's replay record (player inputs, troops, combiner and boosts used, config and
 * engine versions, surviving buildings) to and from the keyed stream. Array fields start as empty
 * arrays, not null. Write sends an array only when it holds at least one element, so a null array
 * and an empty array both read back as the empty starting array.
 */
using System;
using raksha;

namespace com.torvinex.wolf.model
{
	public class BattleReplayTO : RakshaItem {

		// Members
		public PlayerInputTO[] inputs = new PlayerInputTO[0];
		public BattleTroopTO[] troops = new BattleTroopTO[0];
		public string combinerUsed = "";
		public string[] boostsUsed = new string[0];
		public string configVersion = "";
		public int engineVersion;
		public SurvivingBuildingTO[] survivingBuildings = new SurvivingBuildingTO[0];

		public BattleReplayTO()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: inputs
				case 1: {
					// The field is assigned rather than appended to, so if key 1 arrives more than
					// once only the last array read is kept.
					this.inputs = (PlayerInputTO[])_input.ReadObjects(typeof(PlayerInputTO));
					break;
				}
				// field: troops
				case 2: {
					this.troops = (BattleTroopTO[])_input.ReadObjects(typeof(BattleTroopTO));
					break;
				}
				// field: combinerUsed
				case 3: {
					this.combinerUsed = _input.ReadString();
					break;
				}
				// field: boostsUsed
				case 4: {
					// Read with ReadStrings to pair with the string-array Write under key 4;
					// changing one side alone breaks the other.
					this.boostsUsed = _input.ReadStrings();
					break;
				}
				// field: configVersion
				case 5: {
					this.configVersion = _input.ReadString();
					break;
				}
				// field: engineVersion
				case 6: {
					// An engineVersion of 0 is never sent, so on the reading side it cannot be
					// told apart from a missing key 6.
					this.engineVersion = _input.ReadInt();
					break;
				}
				// field: survivingBuildings
				case 7: {
					this.survivingBuildings = (SurvivingBuildingTO[])_input.ReadObjects(typeof(SurvivingBuildingTO));
					break;
				}
				default: {
					// Read the value and do nothing with it.
					_input.Skip();
					break;
				}
			} // switch
		}

		/// <summary>
		/// Arrays are checked for both null and zero length before writing. For example,
		/// survivingBuildings set to null sends no key 7, and the reader ends up with the empty
		/// array it starts with.
		/// </summary>
		public override void Write(ProtoOutput _output)
		{
			if (this.inputs != null && this.inputs.Length > 0) {
				_output.Write(1, this.inputs);
			}
			if (this.troops != null && this.troops.Length > 0) {
				_output.Write(2, this.troops);
			}
			if (!string.IsNullOrEmpty(this.combinerUsed)) {
				_output.Write(3, this.combinerUsed);
			}
			if (this.boostsUsed != null && this.boostsUsed.Length > 0) {
				_output.Write(4, this.boostsUsed);
			}
			if (!string.IsNullOrEmpty(this.configVersion)) {
				_output.Write(5, this.configVersion);
			}
			if (this.engineVersion != 0) {
				_output.Write(6, this.engineVersion);
			}
			if (this.survivingBuildings != null && this.survivingBuildings.Length > 0) {
				_output.Write(7, this.survivingBuildings);
			}
		}
	}
}
