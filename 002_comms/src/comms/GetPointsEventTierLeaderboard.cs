/*
 * Requests a tiered alliance leaderboard for a points event, paged by Offset and Count, and can
 * ask for the caller's own alliance position as well. HandleMocked skips the server: it builds a
 * fixed response with three tiers of invented alliances and a "My Alliance" entry, then passes it
 * through HandleResponse as if it were a real reply.
 */
using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;

namespace comms {
	internal class GetPointsEventTierLeaderboard : WolfServiceCommand {
		public string EventId { private get; set; }
		public int Offset;
		public int Count = 20;
		public bool MyPosition;

		protected override void Execute(WolfServiceReq req) {
			var gal = new ReqAlliancePointsEventLeaderboard {
				eventId = EventId,
				offset = Offset,
				returnMyPosition = MyPosition
			};
			
			// Count is sent only when it is positive. With zero or a negative value, the request's
			// count field is left at its default.
			if (Count > 0){
				gal.count = Count;
			}

			req.alliancePointsEventLeaderboard = gal;
		}

		internal override void HandleMocked() {
			var mockResp = new WolfServiceResp();
			var mockAllianceData = CreateMockedAllianceData();
			mockResp.alliancePointsEventLeaderboard = mockAllianceData;

			HandleResponse( mockResp );
		}
		
		private RespAlliancePointsEventLeaderboard CreateMockedAllianceData(){
			var mockCount = 5;

			//tier 1
			var firstSetAlliances = CreateMockAlliance( mockCount, "First Set" );
			var firstSetTier = new AllianceLeaderboardTierTO{
				tierNumber = 1,
				alliances = firstSetAlliances
			};
			
			//tier 2
			var secondSetAlliances = CreateMockAlliance( mockCount, "Second Set" );
			var secondSetTier = new AllianceLeaderboardTierTO{
				tierNumber = 2,
				alliances = secondSetAlliances
			};
			
			//tier not available
			var noTierAlliances = CreateMockAlliance( mockCount, "No Rank Set" );
			var noTierTier = new AllianceLeaderboardTierTO{
				tierNumber = -1,
				alliances = noTierAlliances
			};
			
			
			var allianceLeaderboardTiers = new AllianceLeaderboardTierTO[3] { firstSetTier, secondSetTier, noTierTier };
			
			// Builds a one-entry array and takes that entry. With Offset 0, its id and name are
			// both "My Alliance0".
			var yourAlliance = CreateMockAlliance( 1, "My Alliance" ) [ 0 ];
			var allianceLeaderboardEntryTO = new MyAllianceLeaderboardEntryTO{
				entry = yourAlliance,
				tierNumber = 2, //your position & tier
				rank = 30
			};


			var rawServerResponse = new RespAlliancePointsEventLeaderboard{
				tiers = allianceLeaderboardTiers,
				playerEntry = allianceLeaderboardEntryTO
			};
			return rawServerResponse;
		}

		private AllianceLeaderboardEntryTO[] CreateMockAlliance( int mockCount, string name ) {
			var alliancesArray = new AllianceLeaderboardEntryTO[mockCount];

			for ( int i = 0; i < mockCount; i++ ) {
				// Only ids and names are shifted by the paging offset. With Offset 20, the "First
				// Set" entries run from "First Set20" to "First Set24". Score, honor, level and
				// warsWon use the unshifted i, so with integer division honor goes 100000, 50000,
				// 33333 and so on.
				int index = this.Offset + i;

				var allianceLeaderboardEntryTO = new AllianceLeaderboardEntryTO{
					score = 5 * i + 1,
					alliance = new AllianceTO{
						id = name + index.ToString(),
						name = name + index.ToString(),
						honor = 100000 / ( i + 1 ),
						level = i,
						modifyTime = (ulong)ServerTime.Instance.GetCurrentTimeLong(),
						warsWon = 87654 / ( i + 1 ),
						flag = ConfigUtils.RandomAllianceFlag(1)
					}
				};
				
				alliancesArray[ i ] = allianceLeaderboardEntryTO;
			}

			return alliancesArray;
		}
	}
}
