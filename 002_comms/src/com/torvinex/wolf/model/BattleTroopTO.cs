/*
 * Describes one troop entry (config id, technique level, shuttle id) and converts it to and from
 * the keyed stream under keys 1 to 3. It is the element type of the troop arrays in the battle
 * setup and replay records.
 */
using System;
using raksha;

namespace com.torvinex.wolf.model
{
	public class BattleTroopTO : RakshaItem {

		// Members
		public string troopConfigId = "";
		public int techniqueLevel;
		public string shuttleId = "";

		public BattleTroopTO()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: troopConfigId
				case 1: {
					this.troopConfigId = _input.ReadString();
					break;
				}
				// field: techniqueLevel
				case 2: {
					// A techniqueLevel of 0 is never written, so on the reading side it cannot be
					// told apart from a missing key 2.
					this.techniqueLevel = _input.ReadInt();
					break;
				}
				// field: shuttleId
				case 3: {
					this.shuttleId = _input.ReadString();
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
		/// Empty or null ids and a level of 0 are left out; the reader keeps "" and 0 for them.
		/// </summary>
		public override void Write(ProtoOutput _output)
		{
			if (!string.IsNullOrEmpty(this.troopConfigId)) {
				_output.Write(1, this.troopConfigId);
			}
			if (this.techniqueLevel != 0) {
				_output.Write(2, this.techniqueLevel);
			}
			if (!string.IsNullOrEmpty(this.shuttleId)) {
				_output.Write(3, this.shuttleId);
			}
		}
	}
}
