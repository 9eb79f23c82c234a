/*
 * Sends a war-progress request with no parameters, and can build lists of invented friendly or
 * rival players.
 */
using System.Collections.Generic;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;

namespace comms {
	public class GetWarProgressCommand : WolfServiceCommand {
		public string Clide;

		protected override void Execute(WolfServiceReq req) {
			req.getWarProgress = new ReqGetWarProgress();
		}

		/// <summary>
		/// Appends count invented players and returns the total of their points (2*wins each). For
		/// example, count 3 gives wins 0, 1 and 2, so it returns 6. The first clide is the bare
		/// prefix, e.g. "myfriend", followed by "myfriend1" and "myfriend2".
		/// </summary>
		private int AddFakePlayers(List<WarPlayerProgressTO> players, bool friendly, int count) {
			string prefix = friendly ? "myfriend" : "myenemy";
			int sumOfLosses = 0;
			for (int i = 0; i < count; i++) {
				int losses = i%2;
				int wins = i%7;
				int morale = 3 - losses;
				sumOfLosses += 2*wins;
				var ross = new WarPlayerProgressTO
				{
					clide = prefix + (i == 0 ? string.Empty : i.ToString()),
					losses = losses,
					wins = wins,
					morale = morale,
					points = 2*wins,
					name = (friendly ? "Friend " : "Rival ") + i
				};
				players.Add(ross);
			}
			return sumOfLosses;
		}
	}
}
