/*
 * Asks for a page of the leaderboard chosen by LeaderboardType, starting at offset and covering
 * count entries.
 */
using System;
using com.torvinex.wolf.config;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class ReqLeaderboard : RakshaItem {

		// Members
		public LeaderboardType type;
		public int offset;
		public int count;

		public ReqLeaderboard()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: type
				case 1: {
					this.type = (LeaderboardType)_input.ReadInt();
					break;
				}
				// field: offset
				case 2: {
					this.offset = _input.ReadInt();
					break;
				}
				// field: count
				case 3: {
					this.count = _input.ReadInt();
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
			if (this.type != default(LeaderboardType)) {
				_output.Write(1, (int)this.type);
			}
			// An offset of 0 is not written, so a request for the first page sends no key 2 and
			// the reader keeps its default of 0. For example, a set type with offset 0 and count
			// 50 writes only keys 1 and 3.
			if (this.offset != 0) {
				_output.Write(2, this.offset);
			}
			if (this.count != 0) {
				_output.Write(3, this.count);
			}
		}
	}
}
