/*
 * Requests the leaderboard dashboard and also supplies the fake leaderboard data used by mocked
 * replies here and in the single-leaderboard command. The mock builders make pages of player or
 * alliance entries whose varied fields come from a per-run seed, the entry index and the board
 * type. HandleMocked builds one board for each configured leaderboard.
 */
using System;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

namespace comms
{
    /// <summary>
    /// Ask for player leaderboard dashboard.
    /// </summary>
    internal class GetLeaderboardDashboardCommand : WolfServiceCommand
    {
        /// <summary>
        /// Number of entries in each board of the mocked dashboard.
        /// </summary>
        public int Count = 3;

        /////////////////////////////////////////////////////////////////////
        public GetLeaderboardDashboardCommand()
        {

        }

        /// <summary>
        /// Set once from the low 16 bits of the current time, so it lies between 0 and 65535 and
        /// stays fixed for the rest of the run.
        /// </summary>
        static int seed = (int)(DateTime.Now.ToFileTime() & 0xffff);

        /////////////////////////////////////////////////////////////////////
        protected override void Execute( WolfServiceReq req )
        {
            ReqLeaderboardDashboard leaderboardReq = new ReqLeaderboardDashboard();
            req.leaderboardDashboard = leaderboardReq;
        }

        public static LeaderboardDataTO CreateMockedData( LeaderboardType type, int Count, int Offset = 0 )
        {
            LeaderboardDataTO leaderboard = new LeaderboardDataTO();
            // Every mocked board reports the same fixed position for the player.
            leaderboard.myPosition      = 1234;
            leaderboard.type            = type;
            // A page whose Offset plus Count reaches 100 has no items at all, for example Offset
            // 90 with Count 20. Otherwise Count items are made.
            for ( int i = 0; i < Count && Offset + Count < 100; ++i )
            {
                PlayerLeaderBoardItemTO item = new PlayerLeaderBoardItemTO();
                int index = Offset + i;
                // Positions are 1-based, but the score uses the page-local i, so every page starts
                // at 1000000, then 500000, 333333 and so on.
                item.position = index + 1;
                item.score = 1000000 / (i+1);

                // The key changes with each entry and each board type, so flags and factions
                // differ between entries and boards.
                int key = seed + index + (int)type;

                // Multiplication binds tighter than &, so key * key & 1 is the parity of key and
                // picks faction index 0 or 1. The alliance flag mixes key with its bits shifted
                // right by 12.
                item.player = new PlayerTO()
                {
                    alliance = new AllianceTO()
                    {
                        id = "alliance" + index,
                        name = "Alliance " + index,
                        flag = ConfigUtils.RandomAllianceFlag( key ^ ( key >> 12 ) ),
                        faction = Config.Shared.factionConfigs.ElementAtClamped( key * key & 1 ).id
                    },
                    profile = new ProfileTO()
                    {
                        clide = "CLIDE" + index,
                        name = NameGen.MakeName(),
                        flag = ConfigUtils.RandomPersonalFlag( index ),
                        faction = Config.Shared.factionConfigs.ElementAtClamped( key * key & 1 ).id
                    }
                };

                ArrayUtils.AddToArray( ref leaderboard.items, item );
            }
            return leaderboard;
        }


        /// <summary>
        /// Follows the same page rule as the player version. Alliance honor, wars won and level
        /// come from the page-local i, so i = 1 gives honor 50000, 43827 wars won and level 1.
        /// </summary>
        public static LeaderboardDataTO CreateMockedAllianceData( LeaderboardType type, int Count, int Offset = 0 )
        {
            LeaderboardDataTO leaderboard = new LeaderboardDataTO();
            leaderboard.myPosition = 1234;
            leaderboard.type = type;
            for ( int i = 0; i < Count && Offset + Count < 100; ++i )
            {
                int index = Offset + i;
                int key = seed + index + (int)type;
                AllianceSearchTO item = new AllianceSearchTO
                {
                    alliance = new AllianceTO()
                    {
                        id = "" + index,
                        name = "Alliance " + index,
                        honor = 100000 / (i + 1),
                        level = i,
                        modifyTime = (ulong)ServerTime.Instance.GetCurrentTimeLong(),
                        warsWon = 87654 / (i + 1),
                        flag = ConfigUtils.RandomAllianceFlag( key )
                    }
                };

                ArrayUtils.AddToArray( ref leaderboard.allianceItems, item );
            }
            return leaderboard;
        }

        /////////////////////////////////////////////////////////////////////
        internal override void HandleMocked()
        {
            WolfServiceResp resp = new WolfServiceResp();
            resp.leaderboardDashboard = new RespLeaderboardDashboard();

            // Each board is built from offset zero with Count entries, using alliance data for
            // alliance types and player data for all others.
            foreach ( var boardConfig in Config.Shared.leaderboardConfig.leaderboards )
            {
                switch ( boardConfig.type )
                {
                    case LeaderboardType.ALLIANCE_HONOR:
                    case LeaderboardType.ALLIANCE_LEVEL:
                    {
                        ArrayUtils.AddToArray( ref resp.leaderboardDashboard.leaderboards, CreateMockedAllianceData(boardConfig.type, Count) );
                        break;
                    }

                    default:
                    {
                        ArrayUtils.AddToArray( ref resp.leaderboardDashboard.leaderboards, CreateMockedData( boardConfig.type, Count ) );
                        break;
                    }
                }
            }

            HandleResponse( resp );
        }
    }
}
