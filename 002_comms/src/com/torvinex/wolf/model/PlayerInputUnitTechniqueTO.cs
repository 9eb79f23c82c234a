/*
 * Holds a technique use by a troop: the troop id, the technique id and a float target position.
 * These are exchanged under keys 1 to 4, with empty strings and zero coordinates left out.
 */
using System;
using raksha;

namespace com.torvinex.wolf.model
{
	public class PlayerInputUnitTechniqueTO : RakshaItem {

		// Members
		public string troopId = "";
		/// <summary>
		/// Both ids start as empty strings, so a record missing key 1 or 2 still reads back with
		/// non-null ids.
		/// </summary>
		public string techniqueId = "";
		public float x;
		public float y;

		public PlayerInputUnitTechniqueTO()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: troopId
				case 1: {
					this.troopId = _input.ReadString();
					break;
				}
				// field: techniqueId
				case 2: {
					this.techniqueId = _input.ReadString();
					break;
				}
				// field: x
				case 3: {
					this.x = _input.ReadFloat();
					break;
				}
				// field: y
				case 4: {
					this.y = _input.ReadFloat();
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
			// A null or empty id is skipped alike, so after a round trip a null troopId arrives as
			// an empty string.
			if (!string.IsNullOrEmpty(this.troopId)) {
				_output.Write(1, this.troopId);
			}
			if (!string.IsNullOrEmpty(this.techniqueId)) {
				_output.Write(2, this.techniqueId);
			}
			if (this.x != 0f) {
				_output.Write(3, this.x);
			}
			if (this.y != 0f) {
				_output.Write(4, this.y);
			}
		}
	}
}
