/*
 * Pairs a nested PlayerTO with a leaderboard position and score. ReadKey decodes the player
 * through ReadObject, and Write emits each field only when it is set or non-zero.
 */
using System;
using com.torvinex.wolf.config;
using raksha;

namespace com.torvinex.wolf.model
{
	public class PlayerLeaderBoardItemTO : RakshaItem {

		// Members
		public PlayerTO player;
		public int position;
		public int score;

		public PlayerLeaderBoardItemTO()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: player
				case 1: {
					this.player = (PlayerTO)_input.ReadObject(typeof(PlayerTO));
					break;
				}
				// field: position
				case 2: {
					this.position = _input.ReadInt();
					break;
				}
				// field: score
				case 3: {
					this.score = _input.ReadInt();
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
			if (this.player != null) {
				_output.Write(1, this.player);
			}
			// A position or score of 0 is not written, so the reader cannot tell it from an absent
			// key; both read back as 0.
			if (this.position != 0) {
				_output.Write(2, this.position);
			}
			if (this.score != 0) {
				_output.Write(3, this.score);
			}
		}
	}
}
