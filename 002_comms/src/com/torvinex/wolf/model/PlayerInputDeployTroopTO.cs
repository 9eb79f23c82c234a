/*
 * Holds a troop id, a float position and a technique level for a deploy-troop input. The fields
 * are written under keys 1 to 4 when they differ from their defaults, and read back by key.
 */
using System;
using raksha;

namespace com.torvinex.wolf.model
{
	public class PlayerInputDeployTroopTO : RakshaItem {

		// Members
		public string troopId = "";
		public float x;
		public float y;
		/// <summary>
		/// techniqueLevel is an int read with ReadInt.
		/// </summary>
		public int techniqueLevel;

		public PlayerInputDeployTroopTO()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: troopId
				case 1: {
					this.troopId = _input.ReadString();
					break;
				}
				// field: x
				case 2: {
					this.x = _input.ReadFloat();
					break;
				}
				// field: y
				case 3: {
					this.y = _input.ReadFloat();
					break;
				}
				// field: techniqueLevel
				case 4: {
					this.techniqueLevel = _input.ReadInt();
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
			if (!string.IsNullOrEmpty(this.troopId)) {
				_output.Write(1, this.troopId);
			}
			if (this.x != 0f) {
				_output.Write(2, this.x);
			}
			if (this.y != 0f) {
				_output.Write(3, this.y);
			}
			// A level of 0 is not sent, so the reader cannot tell a stored 0 from a missing key;
			// both read back as 0.
			if (this.techniqueLevel != 0) {
				_output.Write(4, this.techniqueLevel);
			}
		}
	}
}
