/*
 * Holds the IntRange of ranks that one leaderboard tier covers, read from and written to key 1.
 */
using System;
using com.torvinex.wolf.config;
using JsonFx.Json;
using raksha;

namespace com.torvinex.wolf.liveconfig
{
	public class PointsEventLeaderboardTier : RakshaItem {

		// Members
		public IntRange ranks;

		public PointsEventLeaderboardTier()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: ranks
				case 1: {
					this.ranks = (IntRange)_input.ReadObject(typeof(IntRange));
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
			// Null ranks are omitted and stay null after reading, unlike array fields, which
			// default to empty.
			if (this.ranks != null) {
				_output.Write(1, this.ranks);
			}
		}
	}
}
