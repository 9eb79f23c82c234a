/*
 * Wraps one StatTO array under key 1. ReadKey replaces the whole array when key 1 arrives and
 * skips any other key, and Write sends it only when it is non-null and non-empty, so a null array
 * reads back as empty.
 */
using System;
using com.torvinex.wolf.model;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class StatChangeTO : RakshaItem {

		// Members
		public StatTO[] stats = new StatTO[0];

		public StatChangeTO()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: stats
				case 1: {
					this.stats = (StatTO[])_input.ReadObjects(typeof(StatTO));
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
			if (this.stats != null && this.stats.Length > 0) {
				_output.Write(1, this.stats);
			}
		}
	}
}
