/*
 * Requests one page of a leaderboard of a given type. The mocked reply is built with the dashboard
 * command's fake-data helpers, using this command's type, count and offset.
 */
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

namespace comms
{
    /// <summary>
    /// Ask for player leaderboard.
    /// </summary>
    internal class GetLeaderboardCommand : WolfServiceCommand
    {
        public LeaderboardType Type;
        /// <summary>
        /// Page size, defaulting to 20; Offset is the start position and defaults to zero.
        /// </summary>
        public int Count = 20;
		public int Offset;

        /////////////////////////////////////////////////////////////////////
        public GetLeaderboardCommand()
        {
        }

        /////////////////////////////////////////////////////////////////////
        protected override void Execute( WolfServiceReq req )
        {
            ReqLeaderboard leaderboardReq = new ReqLeaderboard();
            leaderboardReq.type = Type;
            leaderboardReq.offset = Offset;
            // A count of zero or less is not sent, which leaves the request's count at its
            // default.
            if ( Count > 0 )
            {
                leaderboardReq.count = Count;
            }
            req.leaderboard = leaderboardReq;
        }

        /////////////////////////////////////////////////////////////////////
        internal override void HandleMocked()
        {
            WolfServiceResp resp = new WolfServiceResp();
            resp.leaderboard = new RespLeaderboard();

            // Alliance board types get alliance entries; every other type, including PLAYER_HONOR
            // and PVE_LEVEL, gets player entries.
            switch ( Type )
            {
                case LeaderboardType.ALLIANCE_HONOR:
                case LeaderboardType.ALLIANCE_LEVEL:
                {
                    resp.leaderboard.leaderboard = GetLeaderboardDashboardCommand.CreateMockedAllianceData( Type, Count, Offset );
                    break;
                }

                case LeaderboardType.PLAYER_HONOR:
                case LeaderboardType.PVE_LEVEL:
                default:
                {
                    resp.leaderboard.leaderboard = GetLeaderboardDashboardCommand.CreateMockedData( Type, Count, Offset );
                    break;
                }
            }

            HandleResponse( resp );
        }
    }
}
