/*
 * Holds a list of combiner levels and an activation end time, and converts them to and from the
 * keyed stream under keys 1 and 2. An empty or null levels array and an end time of 0 are not
 * written, and the reader keeps the defaults.
 */
using System;
using com.torvinex.wolf.config;
using raksha;

namespace com.torvinex.wolf.model
{
	public class CombinerLevelsTO : RakshaItem {

		// Members
		public CombinerLevelTO[] levels = new CombinerLevelTO[0];
		public long activationEndTime;

		public CombinerLevelsTO()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: levels
				case 1: {
					this.levels = (CombinerLevelTO[])_input.ReadObjects(typeof(CombinerLevelTO));
					break;
				}
				// field: activationEndTime
				case 2: {
					// Read as a long to pair with the long Write under key 2.
					this.activationEndTime = _input.ReadLong();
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
			if (this.levels != null && this.levels.Length > 0) {
				_output.Write(1, this.levels);
			}
			if (this.activationEndTime != 0) {
				_output.Write(2, this.activationEndTime);
			}
		}
	}
}
