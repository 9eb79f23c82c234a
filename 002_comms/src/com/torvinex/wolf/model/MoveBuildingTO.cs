using System;
using raksha;

namespace com.torvinex.wolf.model
{
	/// <summary>
	/// Records a building move, holding its uint id, its previous integer position and its new
	/// float position. ReadKey and Write convert it to and from the keyed stream under keys 1 to 5.
	/// Write leaves out any value equal to zero.
	/// </summary>
	public class MoveBuildingTO : RakshaItem {

		// Members
		public uint id;
		/// <summary>
		/// The previous position is stored as int and the new position as float, and each keeps its
		/// own read and write type.
		/// </summary>
		public int previousX;
		public int previousY;
		public float newX;
		public float newY;

		public MoveBuildingTO()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: id
				case 1: {
					// Read with ReadUint to match the uint field and the Write under key 1.
					this.id = _input.ReadUint();
					break;
				}
				// field: previousX
				case 2: {
					this.previousX = _input.ReadInt();
					break;
				}
				// field: previousY
				case 3: {
					this.previousY = _input.ReadInt();
					break;
				}
				// field: newX
				case 4: {
					this.newX = _input.ReadFloat();
					break;
				}
				// field: newY
				case 5: {
					this.newY = _input.ReadFloat();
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
			if (this.id != 0) {
				_output.Write(1, this.id);
			}
			if (this.previousX != 0) {
				_output.Write(2, this.previousX);
			}
			if (this.previousY != 0) {
				_output.Write(3, this.previousY);
			}
			// newX is compared with the integer 0, which converts to 0f. For example, a move to x
			// 0.0 sends no key 4, and the reader keeps newX at 0.
			if (this.newX != 0) {
				_output.Write(4, this.newX);
			}
			if (this.newY != 0) {
				_output.Write(5, this.newY);
			}
		}
	}
}
