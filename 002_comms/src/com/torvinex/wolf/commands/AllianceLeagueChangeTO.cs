/*
 * Reports an alliance's new league and its progress in that league as two integers, under keys 1
 * and 2.
 */
using System;
using com.torvinex.wolf.config;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class AllianceLeagueChangeTO : RakshaItem {

		// Members
		public int newLeague;
		public int newLeagueProgress;

		public AllianceLeagueChangeTO()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: newLeague
				case 1: {
					this.newLeague = _input.ReadInt();
					break;
				}
				// field: newLeagueProgress
				case 2: {
					this.newLeagueProgress = _input.ReadInt();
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
			// Zero counts as absent, so league 0 or progress 0 writes nothing. The reader keeps
			// the field's default of 0, which gives back the same value.
			if (this.newLeague != 0) {
				_output.Write(1, this.newLeague);
			}
			if (this.newLeagueProgress != 0) {
				_output.Write(2, this.newLeagueProgress);
			}
		}
	}
}
