/*
 * Wraps an array of TroopLevelTO as field 1.
 */
using System;
using raksha;

namespace com.torvinex.wolf.model
{
	public class TroopLevelsTO : RakshaItem {

		// Members
		public TroopLevelTO[] troopLevels = new TroopLevelTO[0];

		public TroopLevelsTO()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: troopLevels
				case 1: {
					// One field 1 read replaces the whole array with what ReadObjects returns,
					// rather than appending as SnsPreferenceTO does.
					this.troopLevels = (TroopLevelTO[])_input.ReadObjects(typeof(TroopLevelTO));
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
			// Null and empty arrays are both omitted, so either reads back as the empty initial
			// array.
			if (this.troopLevels != null && this.troopLevels.Length > 0) {
				_output.Write(1, this.troopLevels);
			}
		}
	}
}
