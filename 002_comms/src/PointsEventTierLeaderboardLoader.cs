/*
 * Fills a pooled leaderboard table with alliance rows for the current points event, grouped under
 * tier header rows. It also keeps two pinned copies of the user's own alliance row, one at the top
 * and one at the bottom, in step with scrolling. SendNextRequest fetches a page by offset.
 * MyLeaderboardData takes the response first: it fills the pinned rows and finds the user's tier.
 * GetAllianceAndHeaders then flattens the tiers into header and alliance entries, which
 * PopulateTableCell turns into cells. Update runs every frame and picks which pinned row to show.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using comms;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.liveconfig;
using com.torvinex.wolf.model;
using JetBrains.Annotations;
using UnityEngine;

public class PointsEventTierLeaderboardLoader : LeaderboardLoader<AllianceOrHeader>
{
    [SerializeField] private PointsEventTierLeaderboardHeader TierHeader;
    [SerializeField] private LeaderboardItem myLeaderboardTop;
    [SerializeField] private LeaderboardItem myLeaderboard;

    /// <summary>
    /// Stays -2 until the user's entry arrives. Array.FindIndex later sets it to -1 when no tier
    /// range holds the rank, so until then no header is drawn as the user's own tier.
    /// </summary>
    private int myLeaderboardTierIndex = -2;
    private PointsEvent pointsEvent;
    private LeaderboardItem myAllianceItemInTheTable;
    private MyAllianceLeaderboardEntryTO myLeaderboardItem;
    /// <summary>
    /// Together with visibleCellPositionTop, this holds the lowest and highest PositionIndex among
    /// the visible cells. Bottom below top means the range is stale and must be recomputed.
    /// </summary>
    private int visibleCellPositionTop;
    private int visibleCellPositionBottom;

    public override string trackingTag { get { return "leaderboard_alliance_tier_tab"; } }

    private PointsEvent PointsEvent
    {
        get
        {
            // The event is looked up once and cached for the loader's lifetime. A null result is
            // not cached, so the lookup is retried on the next access.
            if (pointsEvent == null)
            {
                pointsEvent = Config.LiveHandle.GetCurrentVisiblePointsEvent();
            }
            return pointsEvent;
        }
    }

    public override void Awake()
    {
        base.Awake();
        // Both pinned rows start hidden and only appear once the server returns the user's own
        // entry.
        myLeaderboardTop.SetActiveIfExists(false);
        myLeaderboard.SetActiveIfExists(false);
        if (myLeaderboardTop)
        {
            myLeaderboardTop.Clicked += ShowContributions;
        }
        if (myLeaderboard)
        {
            myLeaderboard.Clicked += ShowContributions;
        }
        // Each change in the visible cells invalidates the cached position range, so the next
        // Update rebuilds it.
        Table.VisibleCellsChanged += ClearVisibleCellsRange;
    }

    protected override void SendNextRequest(int offset)
    {
        if (PointsEvent != null)
        {
            // MyPosition asks for the user's own entry only while none has been received, so later
            // pages skip it.
            var getGuildsCommand = new GetPointsEventTierLeaderboard
                                       {
                                           EventId = PointsEvent.id,
                                           Offset = offset,
                                           Count = RequestCount,
                                           MyPosition = myLeaderboardItem == null
                                       };
            getGuildsCommand.Execute(
                (resp) =>
                    {
                        RespAlliancePointsEventLeaderboard alliancePointsEventLeaderboard = resp.alliancePointsEventLeaderboard;
                        // The check on this skips responses that arrive after the component was
                        // destroyed. MyLeaderboardData must run first so myLeaderboardTierIndex is
                        // set before the header cells of this page are populated.
                        if (this && alliancePointsEventLeaderboard != null)
                        {
                            MyLeaderboardData(alliancePointsEventLeaderboard);
                            List<AllianceOrHeader> allianceOrHeaders = GetAllianceAndHeaders(alliancePointsEventLeaderboard, offset);
                            RecieveNextRequest(allianceOrHeaders);
                        }
                    }, OnOffline);
        }
        else
        {
            // With no visible event, no request is sent and the page is treated as an offline
            // failure.
            OnOffline();
        }
    }

    protected override int GetNextOffsetFor(List<AllianceOrHeader> list)
    {
        // Only alliance rows are counted, so header rows never shift the server offset. For
        // example, a header plus 3 alliances gives offset 3.
        return list.Count(a => a.alliance != null);
    }

    private void ClearVisibleCellsRange()
    {
        // MaxValue/MinValue make bottom < top, which marks the range as needing a rebuild.
        visibleCellPositionTop = int.MaxValue;
        visibleCellPositionBottom = int.MinValue;
    }

    private void UpdateVisibleCellsRange()
    {
        // The range is rebuilt only when stale. If no visible cell carries a LeaderboardItem, it
        // stays stale and is retried on every frame.
        if (visibleCellPositionBottom < visibleCellPositionTop)
        {
            foreach (GameObject visibleCell in Table.VisibleCells)
            {
                var leaderboardItem = visibleCell.GetComponent<LeaderboardItem>();
                if (leaderboardItem != null)
                {
                    if (leaderboardItem.PositionIndex < visibleCellPositionTop)
                    {
                        visibleCellPositionTop = leaderboardItem.PositionIndex;
                    }
                    if (leaderboardItem.PositionIndex > visibleCellPositionBottom)
                    {
                        visibleCellPositionBottom = leaderboardItem.PositionIndex;
                    }
                }
            }
        }
    }

    private void Update()
    {
        if (myLeaderboard)
        {
            // Pooled rows are reused, so the remembered row may now show another alliance. It is
            // dropped unless it still shows MyAlliance.
            if (myAllianceItemInTheTable)
            {
                //make sure it's the correct alliance.
                Alliance alliance = myAllianceItemInTheTable.Item as Alliance;
                if ((alliance == null) ||
                    Session.Instance.MyAlliance == null ||
                    Session.Instance.MyAlliance.Id != alliance.Id)
                {
                    myAllianceItemInTheTable = null;
                }
            }

            if (myLeaderboardItem != null)
            {
                bool showTop = false;
                bool showBottom = false;

                if (myAllianceItemInTheTable)
                {
                    // If the real row sits above the top pinned row, the top copy is shown. If it
                    // sits below the bottom pinned row, the bottom copy is shown. While it is
                    // between them, both copies are hidden because the real row is on screen.
                    float y = myAllianceItemInTheTable.transform.position.y;
                    if (y > myLeaderboardTop.transform.position.y)
                    {
                        showTop = true;
                    }
                    else if (y < myLeaderboard.transform.position.y)
                    {
                        showBottom = true;
                    }

                    myLeaderboard.SetActiveIfExists(showBottom);
                    myLeaderboardTop.SetActiveIfExists(showTop);
                }
                else
                {
                    UpdateVisibleCellsRange();
                    // If the user's row is not in the table, its position is compared with the
                    // middle of the visible range. For example, visible positions 10 to 20 give a
                    // middle of 15, so position 5 shows the top copy. With no visible cells the
                    // range stays MaxValue/MinValue, whose sum is -1 and whose middle is -1.
                    bool showMyTopLeaderboard = myLeaderboardTop && myLeaderboard.PositionIndex < (visibleCellPositionBottom + visibleCellPositionTop) >> 1;
                    myLeaderboardTop.SetActiveIfExists(showMyTopLeaderboard);
                    myLeaderboard.SetActiveIfExists(!showMyTopLeaderboard);
                }
            }
        }
    }

    private List<AllianceOrHeader> GetAllianceAndHeaders(RespAlliancePointsEventLeaderboard pointsEventLeaderboard, int pos)
    {
        var allianceOrHeaders = new List<AllianceOrHeader>();

        //Guard against missing optional fields in json
        if (pointsEventLeaderboard.tiers != null)
        {
            foreach (AllianceLeaderboardTierTO tier in pointsEventLeaderboard.tiers)
            {
                // tierNumber is 1-based and the configured tiers array is 0-based. Tiers with no
                // matching config or ranks are skipped entirely, alliances included.
                int tierIndex = tier.tierNumber - 1;
                PointsEventLeaderboardTier tierConfig = PointsEvent.leaderboard.tiers.ElementAtOrDefault(tierIndex);
                if (tierConfig == null || tierConfig.ranks == null)
                {
                    continue;
                }

                // A header is added only when this page starts exactly at the tier's first rank.
                // For example, with offset 0 and ranks 1 to 10, the header comes first and its 3
                // alliances get positions 0, 1 and 2. The next page has offset 3, so min 1 differs
                // from 4 and no header is repeated.
                bool addHeader = tierConfig.ranks.min == pos + 1;
                //don't want to show a header if there's no alliances to display
                if (addHeader && tier.alliances.Length > 0)
                {
                    //Create a header entry
                    AllianceOrHeader headerTO = CreateHeader(tier);
                    allianceOrHeaders.Add(headerTO);
                }

                //Create entries for all alliances in tier
                foreach (AllianceLeaderboardEntryTO leaderboardEntry in tier.alliances)
                {
                    AllianceOrHeader allianceTO = CreateAlliance(leaderboardEntry, pos);
                    allianceOrHeaders.Add(allianceTO);
                    //leaderboard entries do not have a position or rank so increment pos manually
                    pos++;
                }
            }
        }

        return allianceOrHeaders;
    }

    [NotNull]
    private AllianceOrHeader CreateHeader([NotNull] AllianceLeaderboardTierTO tier)
    {
        int tierIndex = tier.tierNumber - 1;
        PointsEventLeaderboardTier tierConfig = PointsEvent.leaderboard.tiers.ElementAtOrDefault(tierIndex);
        var allianceTo = new AllianceOrHeader
                             {
                                 leaderboardTier = tierConfig,
                                 tierIndex = tierIndex
                             };
        return allianceTo;
    }

    private AllianceOrHeader CreateAlliance(AllianceLeaderboardEntryTO leaderboardEntry, int position)
    {
        Alliance alliance = Session.Instance.Alliances.PopulateFromTO(leaderboardEntry.alliance, true);
        var allianceTo = new AllianceOrHeader
                             {
                                 alliance = alliance,
                                 score = leaderboardEntry.score,
                                 position = position
                             };
        return allianceTo;
    }

    protected override GameObject PopulateTableCell(SAPooledUITable table, AllianceOrHeader allianceOrHeader, int cellIndex)
    {
        GameObject cell;

        if (allianceOrHeader.alliance != null)
        {
            cell = GenerateLeaderBoardItem(table, allianceOrHeader);
        }
        else
        {
            cell = GenerateTierLeadboardHeader(table, allianceOrHeader);
        }

        OnPopulatedCellIndex(cellIndex);

        return cell;
    }

    private GameObject GenerateLeaderBoardItem(SAPooledUITable table, AllianceOrHeader allianceOrHeader)
    {
        // Positions are 0-based, and -1 is shown as 0.
        int pos = (allianceOrHeader.position == -1) ? 0 : allianceOrHeader.position;

        LeaderboardItem leaderboardItem = table.GetPooledInstance<LeaderboardItem>(Prefab);
        leaderboardItem.SetLeaderboardType(LeaderboardType.AllianceTierThisPointsEvent);
        leaderboardItem.Populate(pos, allianceOrHeader.alliance, allianceOrHeader.score);
        // Removing the handler before adding it keeps a reused pooled cell from ending up with
        // several handlers.
        leaderboardItem.Clicked -= ShowContributions;
        leaderboardItem.Clicked += ShowContributions;

        // Remembers the cell showing MyAlliance so Update can compare its screen position with the
        // pinned rows.
        if (Session.Instance.MyAlliance != null && allianceOrHeader.alliance.Id == Session.Instance.MyAlliance.Id)
        {
            myAllianceItemInTheTable = leaderboardItem;
        }
        return leaderboardItem.gameObject;
    }

    /// <summary>
    /// What each member of the row's team has put into the event, best first.
    /// </summary>
    private void ShowContributions(LeaderboardItem row)
    {
        Alliance alliance = row.Item as Alliance;
        // Does nothing for rows whose item is not an Alliance, or when there is no visible event.
        if (alliance == null || PointsEvent == null)
        {
            return;
        }
        GetPointsEventContributionLeaderboard.Request(alliance.Id, PointsEvent.id, board =>
            {
                var lines = new List<string>();
                foreach (PlayerLeaderBoardItemTO item in board.items)
                {
                    // Each line reads position, a dot, the player name, two spaces and the comma
                    // formatted score. The lines are joined with newlines into the dialog body,
                    // titled with the alliance name.
                    lines.Add(item.position + ". " + item.player.profile.name + "  " + StringUtils.AddCommasToNumber(item.score));
                }
                BasicDialog.Show(new BasicDialog.DialogData("title-headline-1")
                    {
                        Title = alliance.Name,
                        Body = string.Join("\n", lines.ToArray())
                    });
            }, OfflineUtils.ShowOfflineDialog);
    }

    private GameObject GenerateTierLeadboardHeader(SAPooledUITable table, AllianceOrHeader allianceOrHeader)
    {
        var headerItem = table.GetPooledInstance(TierHeader);
        // A header is marked as the user's tier only when its index equals the tier index found in
        // MyLeaderboardData.
        headerItem.Populate(allianceOrHeader.leaderboardTier, allianceOrHeader.tierIndex, myLeaderboardTierIndex == allianceOrHeader.tierIndex);
        return headerItem.gameObject;
    }


    private void MyLeaderboardData(RespAlliancePointsEventLeaderboard pointsEventLeaderboard)
    {
        // Overwritten on every response, so a response without playerEntry sets it back to null.
        // SendNextRequest then asks for the position again.
        myLeaderboardItem = pointsEventLeaderboard.playerEntry;

        if (myLeaderboardItem != null)
        {
            PopulateMyLeaderboardItem(myLeaderboard, myLeaderboardItem);
            PopulateMyLeaderboardItem(myLeaderboardTop, myLeaderboardItem);
            // After fresh data the bottom copy shows first. Update switches between the two copies
            // on later frames.
            myLeaderboard.gameObject.SetActive(true);
            myLeaderboardTop.gameObject.SetActive(false);

            // The tier is the first configured tier whose inclusive rank range contains the user's
            // rank.
            myLeaderboardTierIndex = Array.FindIndex(PointsEvent.leaderboard.tiers, t => t.ranks != null && t.ranks.InRangeInclusive(myLeaderboardItem.rank));
        }
    }

    private static void PopulateMyLeaderboardItem(LeaderboardItem myLeaderboard, MyAllianceLeaderboardEntryTO playerEntry)
    {
        if (myLeaderboard)
        {
            myLeaderboard.SetLeaderboardType(LeaderboardType.AllianceTierThisPointsEvent);
            AllianceLeaderboardEntryTO entry = playerEntry.entry;

            UserProfile profile = Session.Instance.Profile;
            // The entry is also stored on the profile's event points, even when the row cannot be
            // filled below.
            profile.EventPoints.SetMyAllianceLeaderboardEntry(playerEntry);

            Alliance alliance = profile.Alliance;

            if ((entry != null) && (alliance != null))
            {
                // The server rank is 1-based and table positions are 0-based. For example, rank 7
                // is shown as position 6, matching the rows built by GetAllianceAndHeaders. If the
                // entry or the profile alliance is null, the row keeps its previous content.
                myLeaderboard.Populate((playerEntry.rank - 1), alliance, entry.score);
            }
        }
    }
}
