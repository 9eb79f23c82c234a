/*
 * Holds combinedSquadPower as a long and squadSlots as a uint, at keys 1 and 2. Each uses the
 * matching reader (ReadLong or ReadUint), and zero values are not written.
 */
using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class SquadSlotTemplate : RakshaItem {

		// Members
		public long combinedSquadPower;
		/// <summary>
		/// The field types must match the reader calls below. Switching squadSlots to int, for
		/// example, would also require switching ReadUint to the matching reader.
		/// </summary>
		public uint squadSlots;

		public SquadSlotTemplate()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: combinedSquadPower
				case 1: {
					this.combinedSquadPower = _input.ReadLong();
					break;
				}
				// field: squadSlots
				case 2: {
					this.squadSlots = _input.ReadUint();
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
			if (this.combinedSquadPower != 0) {
				_output.Write(1, this.combinedSquadPower);
			}
			if (this.squadSlots != 0) {
				_output.Write(2, this.squadSlots);
			}
		}
	}
}
