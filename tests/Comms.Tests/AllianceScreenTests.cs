using System.Linq;
using comms;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using gameserver;
using UnityEngine;
using Xunit;

namespace Comms.Tests
{
	/// <summary>
	/// The alliance screens as a player clicks them from the home world's Alliance button: creating
	/// one, its hub, a request waiting for an answer, the membership popups, the leader's actions,
	/// projects, the war, the leaderboards and the toasts; other accounts on the server stand-in
	/// play the other side.
	/// </summary>
	[Collection("game")]
	public class AllianceScreenTests : ScreenTestBase
	{
		[Fact]
		public void CreateFoundsTheAllianceTypedInForItsPrice()
		{
			int gold = Profile.Resources.Get(ResourceType.GOLD);
			// The HUD's alliance name label is disabled while the player has no alliance; at the
			// end it shows the new name.
			Assert.False(Find(CanvasHud.Instance, "Alliance/Name").GetComponent<UILabel>().enabled);
			Click(CanvasHud.Instance, "Alliance");
			JoinAllianceDialog join = Current<JoinAllianceDialog>();
			// The price shown is 200, and the test later expects gold to fall by exactly that
			// amount.
			Assert.Equal("200", Label(join, "Frame/Create/Price/Amount"));

			Click(join, "Frame/Create");
			CreateAllianceDialog create = Current<CreateAllianceDialog>();
			// The first Create is clicked with the name still empty, so the error label must show
			// before a valid name is typed.
			Click(create, "Frame/Create");
			Assert.Equal(Lang.Tran("invalid-alliance-name", "That name is not valid"), Label(create, "Frame/Error"));
			Find(create, "Frame/Name").GetComponent<UIInput>().Insert("Wolves");
			Click(create, "Frame/Type/Closed");
			Click(create, "Frame/Create");

			// The name travels in createAlliance, but the CLOSED type travels in a separate
			// updateAllianceSettings request.
			Assert.Equal("Wolves", Sent(r => r.createAlliance).name);
			Assert.Equal(AllianceTO.AllianceType.CLOSED, Sent(r => r.updateAllianceSettings).type);
			// Gold and the HUD label are checked only once the create dialog has closed.
			RunUntil(() => create.IsClosed);
			Assert.Equal(gold - 200, Profile.Resources.Get(ResourceType.GOLD));
			Assert.Equal("Wolves", Label(CanvasHud.Instance, "Alliance/Name"));
		}

		[Fact]
		public void TheHubShowsTheProfileAndTheMembersAndLeaves()
		{
			gameserver.Alliance pack = Joined("Pack");

			Click(CanvasHud.Instance, "Alliance");
			AllianceHubDialog hub = Current<AllianceHubDialog>();
			Assert.Equal("Pack", Label(hub, "Frame/Name"));
			Click(hub, "Frame/Buttons/Profile");
			Assert.Equal("Pack", Label(Current<AllianceProfileDialog>(), "Frame/Title"));
			Click(Current<AllianceProfileDialog>(), "Frame/Close");
			Click(hub, "Frame/Buttons/Leaderboard");
			AllianceProfileLeaderboardDialog members = Current<AllianceProfileLeaderboardDialog>();
			// Two rows are expected: the account that founded Pack and the player who joined it.
			RunUntil(() => members.GetComponentsInChildren<LeaderboardItem>().Length == 2);
			Click(members, "Frame/Close");

			// As a plain member the player leaves with one click; the leader case further down has
			// to confirm and choose a successor first.
			Click(hub, "Frame/Buttons/Leave");
			Assert.Equal(pack.Info.id, Sent(r => r.leaveAlliance).allianceId);
			RunUntil(() => RootUI.Instance.GetCurrentDialog() is AllianceRoleChangeDialog);
			Assert.Equal(Lang.Tran("alliance-left-title", "Farewell"), Label(Current<AllianceRoleChangeDialog>(), "Frame/Headline"));
			Assert.DoesNotContain(Profile.Clide, pack.Members);
		}

		[Fact]
		public void ARequestWaitingForAnAnswerIsShownByTheAllianceButtonAndCancelled()
		{
			gameserver.Alliance den = Others("Den");
			lock (server.Players)
			{
				// Closing the alliance makes joining ask for a message instead of a yes or no.
				den.Info.type = AllianceTO.AllianceType.CLOSED;
			}
			Click(ProfileFromFinder(), "Frame/Pages/Info/Join");
			MessageEntryDialog message = Current<MessageEntryDialog>();
			Find(message, "Frame/Input").GetComponent<UIInput>().Insert("Let me in");
			Click(message, "Frame/Submit");
			Assert.Equal("Let me in", Sent(r => r.requestMembership).comment);
			RunUntil(() => RootUI.Instance.GetCurrentDialog() is AllianceRoleChangeDialog);
			Click(Current<AllianceRoleChangeDialog>(), "Frame/Close");

			// While the request is pending, the Alliance button opens the waiting dialog, which
			// names the alliance asked.
			Click(CanvasHud.Instance, "Alliance");
			WaitingJoinAllianceDialog waiting = Current<WaitingJoinAllianceDialog>();
			Assert.Contains("Den", Label(waiting, "Frame/Desc"));
			Click(waiting, "Frame/FindOther/Cancel");

			// Cancelling sends the alliance's id, brings the join dialog back and empties the
			// server's request list.
			Assert.Equal(den.Info.id, Sent(r => r.cancelMembership).allianceId);
			Current<JoinAllianceDialog>();
			Assert.Empty(den.Requests);
		}

		[Fact]
		public void JoiningShowsTheRequestSentAndThenTheWelcome()
		{
			gameserver.Alliance pack = Others("Pack");
			Click(ProfileFromFinder(), "Frame/Pages/Info/Join");
			// Den was closed, but Pack is open, so a Yes confirmation replaces the message entry.
			Click(Button(Current<BasicDialog>(), "Yes"));
			RunUntil(() => RootUI.Instance.GetCurrentDialog() is AllianceRoleChangeDialog);
			AllianceRoleChangeDialog sent = Current<AllianceRoleChangeDialog>();
			Assert.Equal(Lang.Tran("alliance-request-sent-title", "Request Sent"), Label(sent, "Frame/Headline"));
			Assert.Contains("Pack", Label(sent, "Frame/Body"));
			Click(sent, "Frame/Close");

			// The first Poll leads to the claimMembership request, and the welcome dialog opens
			// only after a second Poll.
			Poll();
			Assert.Equal(pack.Info.id, Sent(r => r.claimMembership).allianceId);
			Poll();
			RunUntil(() => RootUI.Instance.GetCurrentDialog() is AllianceRoleChangeDialog);
			AllianceRoleChangeDialog welcome = Current<AllianceRoleChangeDialog>();
			Assert.Equal(Lang.Tran("alliance-joined-title", "Welcome!"), Label(welcome, "Frame/Headline"));
			Assert.Contains("Pack", Label(welcome, "Frame/Body"));
		}

		[Fact]
		public void TheLeaderApprovesAnApplicationFromTheApplicationsChat()
		{
			gameserver.Alliance mine = Found();
			Player applicant = server.Players.Create(null);
			lock (server.Players)
			{
				// The request is built as the server would hold a pending one, with player name
				// "Cub", and the leader is notified of it in the same locked step.
				AllianceMembershipRequestTO request = new AllianceMembershipRequestTO { status = AllianceMembershipRequestTO.AllianceMembershipStatus.PENDING_APPROVAL, allianceId = mine.Info.id, allianceName = mine.Info.name, clide = applicant.Clide, playerName = "Cub", timestamp = ServerTime.Instance.GetCurrentTimeLong() };
				mine.Requests[applicant.Clide] = request;
				server.Players.Notify(Me, new NotificationTO { type = NotificationType.MEMBERSHIP, membership = request });
			}
			// Poll delivers the notification, so the applications channel holds the request before
			// the chat is opened.
			Poll();

			Click(CanvasHud.Instance, "Chat");
			SideBar sideBar = Current<SideBar>();
			// Single expects exactly one lobby of the ALLIANCE_APPLICATION scope in the side bar.
			Click(sideBar.GetComponentsInChildren<SideBarLobbyItem>().Single(i => i.Channel.Scope == ChatTO.Scope.ALLIANCE_APPLICATION).gameObject);
			ChatAllianceRequestItem row = sideBar.GetComponentInChildren<ChatAllianceRequestItem>();
			Assert.Contains("Cub", row.MessageLabel.text);
			Click(row, "Approve");

			// Approving sends approved as true and records the applicant as approved on the
			// server; the row then hides its Approve button.
			Assert.True(Sent(r => r.approveMembership).approved);
			Assert.Contains(applicant.Clide, mine.Approved);
			Assert.False(row.ApproveButton.gameObject.activeSelf);
		}

		[Fact]
		public void TheLeaderMakesAMemberAnOfficerAndThenHandsThemTheCrown()
		{
			gameserver.Alliance mine = Found();
			AllianceMember other = Member(mine);

			Click(CanvasHud.Instance, "Alliance");
			AllianceHubDialog hub = Current<AllianceHubDialog>();
			RoleItem[] roles = hub.GetComponentsInChildren<RoleItem>();
			// The hub shows three role items; going by the checks below, index 1 makes an officer
			// and index 0 hands over leadership.
			Assert.Equal(3, roles.Length);
			Click(roles[1].gameObject);
			// In the role dialog the row for the other member is picked by its allianceMember
			// reference.
			Click(Current<RoleSetDialog>().GetComponentsInChildren<LeaderboardItem>().Single(i => i.allianceMember == other).gameObject);
			Assert.Equal("officer", Sent(r => r.changeRole).newRole);
			Assert.Equal("officer", mine.Roles[other.Clide]);

			Click(roles[0].gameObject);
			Click(Current<RoleSetDialog>().GetComponentsInChildren<LeaderboardItem>().Single(i => i.allianceMember == other).gameObject);
			Assert.Equal(other.Clide, Sent(r => r.abdicate).newKingClide);
			Assert.Equal("leader", mine.Roles[other.Clide]);
			Assert.Equal("member", mine.Roles[Profile.Clide]);
			// The Poll brings in the role change, and the role change dialog appears once the hub
			// is closed.
			Poll();
			Click(hub, "Frame/Close");
			RunUntil(() => RootUI.Instance.GetCurrentDialog() is AllianceRoleChangeDialog);
			Assert.Equal(Lang.Tran("alliance-role-changed-title", "New Role"), Label(Current<AllianceRoleChangeDialog>(), "Frame/Headline"));
		}

		[Fact]
		public void TheLeaderKicksAMemberWithNoReasonGivenAndLeavesTheCrownToAnother()
		{
			gameserver.Alliance mine = Found();
			AllianceMember kicked = Member(mine), heir = Member(mine);

			Click(CanvasHud.Instance, "Alliance");
			AllianceHubDialog hub = Current<AllianceHubDialog>();
			Click(hub, "Frame/Buttons/Leaderboard");
			AllianceProfileLeaderboardDialog members = Current<AllianceProfileLeaderboardDialog>();
			// Three rows are expected: the leader and the two members added above.
			RunUntil(() => members.GetComponentsInChildren<LeaderboardItem>().Length == 3);
			Click(members.GetComponentsInChildren<LeaderboardItem>().Single(i => i.allianceMember == kicked).gameObject);
			// Submit is clicked with no reason typed, so the kick carries an empty comment.
			Click(Current<MessageEntryDialog>(), "Frame/Submit");
			Assert.Equal(string.Empty, Sent(r => r.kickMember).comment);
			Assert.DoesNotContain(kicked.Clide, mine.Members);
			Click(members, "Frame/Close");

			Click(hub, "Frame/Buttons/Leave");
			// A leader leaving has to confirm with OK and then pick who takes the crown.
			Click(Button(Current<BasicDialog>(), Lang.Tran("button-ok", "OK")));
			RoleMemberSelectDialog successor = Current<RoleMemberSelectDialog>();
			RunUntil(() => successor.GetComponentsInChildren<LeaderboardItem>().Any());
			// After the kick, only the heir is left to pick, so Single expects one row.
			Click(successor.GetComponentsInChildren<LeaderboardItem>().Single().gameObject);

			// The leave request names the heir as new king, and the server makes them leader while
			// dropping the player.
			Assert.Equal(heir.Clide, Sent(r => r.leaveAlliance).newKing);
			Assert.Equal("leader", mine.Roles[heir.Clide]);
			Assert.DoesNotContain(Profile.Clide, mine.Members);
		}

		[Fact]
		public void TheHubsProjectsTakeTheGoldAProjectStillNeeds()
		{
			gameserver.Alliance mine = Found();
			AllianceProjectTemplate project = Config.Shared.allianceProjects[0];
			int gold = Profile.Resources.Get(ResourceType.GOLD);

			Click(CanvasHud.Instance, "Alliance");
			Click(Current<AllianceHubDialog>(), "Frame/Buttons/Projects");
			// The Projects button first asks the server for the alliance's projects, then shows
			// them in a BasicDialog.
			Assert.Equal(Session.Instance.MyAlliance.Id, Sent(r => r.getAllianceProjects).allianceId);
			RunUntil(() => RootUI.Instance.GetCurrentDialog() is BasicDialog);
			BasicDialog projects = Current<BasicDialog>();
			// Nothing has been donated yet, so the body reads 0 / 500 and the button offers all
			// 500.
			Assert.Equal(Lang.Tran(project.name) + ": 0 / 500", Label(projects, "Frame/Body"));
			Click(Button(projects, "Give 500 to " + Lang.Tran(project.name)));

			Assert.Equal(500, Sent(r => r.contributeToAllianceProject).amount);
			// Gold falls by exactly the 500 sent, and the server's project total becomes 500.
			Assert.Equal(gold - 500, Profile.Resources.Get(ResourceType.GOLD));
			Assert.Equal(500, mine.Projects[project.id].totalDonated);
		}

		[Fact]
		public void TheWarScreenStartsTheLeagueNudgesAndPaysToSkipIt()
		{
			Found();
			// An account for the other side of the league is created here; the war screen is
			// opened only afterwards.
			server.Players.Create(null);
			int gems = Profile.Resources.Get(ResourceType.DIAMONDS);

			AllianceLeagueRaidDialog war = OpenWar();
			Assert.NotNull(Sent(r => r.getWarProgress));
			// Before the league starts, the status shows the no-league text and the node panel is
			// hidden.
			Assert.Equal(Lang.Tran("contest-kdleague-none"), Label(war, "Frame/Status"));
			Assert.False(Find(war, "Frame/Node").activeSelf);
			Click(war, "Frame/Start");
			Assert.Equal("kingdom-league", Sent(r => r.startKingdomLeague).contestId);
			RunUntil(() => Find(war, "Frame/Node").activeSelf);
			// Once started, the status begins with the in-progress text followed by a newline, and
			// the node panel shows node-1.
			Assert.StartsWith(Lang.Tran("contest-kdleague-inprogress") + "\n", Label(war, "Frame/Status"));
			Assert.Equal("node-1", Label(war, "Frame/Node/Name"));

			Click(war, "Frame/Nudge");
			// Nudging names the running stage, kingdom-league-in-progress.
			Assert.Equal("kingdom-league-in-progress", Sent(r => r.nudgeContest).stageId);
			Click(war, "Frame/Skip");
			Click(Current<DiamondConfirmDialog>(), "Frame/Confirm");
			ReqPayToSkipContest skipped = Sent(r => r.payToSkipContest);
			// The skip has to cost between 1 and all the diamonds held. Example: with 1000
			// diamonds and a cost of 50, 950 are expected to remain.
			Assert.InRange(skipped.spent.amount, 1, gems);
			Assert.Equal(gems - skipped.spent.amount, Profile.Resources.Get(ResourceType.DIAMONDS));
			// The Start button reappears once the skip has ended the league.
			RunUntil(() => Find(war, "Frame/Start").activeSelf);
		}

		[Fact]
		public void ALeagueSkippedOnTheWarScreenStaysEndedAfterTheNextPoll()
		{
			Found();
			StartKingdomLeagueCommand.Start(Config.Shared.contests[0]);
			Sent(r => r.startKingdomLeague);
			// The next poll comes after the skip, as for a player who skips at once.
			Session.Instance.GetComponentInChildren<Poller>().StopPoll();

			AllianceLeagueRaidDialog war = OpenWar();
			Sent(r => r.getWarProgress);
			Click(war, "Frame/Skip");
			Click(Current<DiamondConfirmDialog>(), "Frame/Confirm");
			Sent(r => r.payToSkipContest);
			RunUntil(() => Find(war, "Frame/Start").activeSelf);
			// The Poll after the skip and the two frames that follow must not bring the skipped
			// league back, so Start stays shown.
			Poll();
			RunFrames(2);
			Assert.True(Find(war, "Frame/Start").activeSelf);
		}

		[Fact]
		public void TheWarScreenScoutsTheRivalsNode()
		{
			Found();
			Player rival = server.Players.Create(null);
			StartKingdomLeagueCommand.Start(Config.Shared.contests[0]);
			Sent(r => r.startKingdomLeague);

			AllianceLeagueRaidDialog war = OpenWar();
			Click(war, "Frame/Node/Scout");

			// Scouting sends the rival's clide, then the client visits their base, whose defender
			// is that rival.
			Assert.Equal(rival.Clide, Sent(r => r.scoutWarRival).clide);
			RunUntil(() => WorldView.Current != null && WorldView.Current.World.Setup is VisitWorldSetup);
			Assert.Equal(rival.Clide, ((VisitWorldSetup)WorldView.Current.World.Setup).Defender.Clide);
		}

		[Fact]
		public void TheWarScreensRaidAttacksTheRivalsNode()
		{
			Found();
			Player rival = server.Players.Create(null);
			StartKingdomLeagueCommand.Start(Config.Shared.contests[0]);
			Sent(r => r.startKingdomLeague);

			Click(OpenWar(), "Frame/Node/Raid");
			BattleSetupTroopSelector selector = null;
			RunUntil(() => (selector = RootUI.Instance.GetCurrentDialog() as BattleSetupTroopSelector) != null);
			RunUntil(() => { selector.ConfirmSelectionIfLegal(); return selector.Confirmed; });
			RunUntil(() => Session.Instance.Scenes.AtBattle());

			// The raid goes through troop selection into battle against the rival on node-1, as in
			// the command test.
			Assert.Equal("node-1", Sent(r => r.attackContestNode).contestNodeId);
			Assert.Equal(rival.Clide, TileWorld.Primary.Setup.Defender.Clide);
		}

		[Fact]
		public void ALostRaidOnTheRivalsNodeShowsTheWarResultTheTroopsXPAndTheRaidOver()
		{
			Found();
			server.Players.Create(null);
			StartKingdomLeagueCommand.Start(Config.Shared.contests[0]);
			Sent(r => r.startKingdomLeague);
			Click(OpenWar(), "Frame/Node/Raid");
			BattleSetupTroopSelector selector = null;
			RunUntil(() => (selector = RootUI.Instance.GetCurrentDialog() as BattleSetupTroopSelector) != null);
			RunUntil(() => { selector.ConfirmSelectionIfLegal(); return selector.Confirmed; });
			RunUntil(() => Session.Instance.Scenes.AtBattle() && WorldView.Current != null && WorldView.Current.HudUi is BattleHud);
			TileWorld battle = TileWorld.Primary;
			// Only one troop of the first offensive type is deployed, near (24, 11), so the
			// defender holds the node.
			TroopTemplate troop = battle.Setup.GetOffensiveTroops()[0];
			// Value unwraps the position found; the test expects one to exist near that point.
			Vector2 position = battle.Inputs.GetDeployablePositionNear(24f, 11f, troop).Value;
			battle.InputProvider.AddTroopDeploy(position.x, position.y, troop, 1);
			RunUntil(() => RootUI.Instance.GetCurrentDialog() is PostWarBattleScreen);

			PostWarBattleScreen result = Current<PostWarBattleScreen>();
			// The saved battle result carries the node id, and the first result screen reports the
			// node held.
			Assert.Equal("Node held", Label(result, "Frame/Headline"));
			Assert.Equal("node-1", Sent(r => r.reqSaveBattle).battleResult.contestNodeId);
			Click(result, "Frame/Continue");
			// Continue shows the troops' XP dialog first, and then a second war screen saying the
			// strikes are used up.
			Assert.IsType<PostBattleXPDialog>(RootUI.Instance.GetCurrentDialog());
			RunUntil(() => RootUI.Instance.GetCurrentDialog() is PostWarBattleScreen);
			Assert.Equal("Out of strikes", Label(Current<PostWarBattleScreen>(), "Frame/Headline"));
			Click(Current<PostWarBattleScreen>(), "Frame/Continue");
			// The last Continue ends back on the player's home land.
			RunUntil(() => Session.Instance.Scenes.AtHomeLand());
		}

		[Fact]
		public void TheRankingsOpenThePlayersBoardAProfileAndTheAllianceSearch()
		{
			Found();
			gameserver.Alliance pack = Others("Pack");

			Click(CanvasHud.Instance, "Alliance");
			Click(Current<AllianceHubDialog>(), "Frame/Buttons/Rankings");
			Sent(r => r.leaderboardDashboard);
			RunUntil(() => RootUI.Instance.GetCurrentDialog() is BasicDialog);
			BasicDialog rankings = Current<BasicDialog>();
			// The dashboard answer is summarised in a BasicDialog whose body starts with the
			// player honour board and a rank.
			Assert.StartsWith(Lang.Tran("leaderboard-player-honor") + ": #", Label(rankings, "Frame/Body"));
			Click(Button(rankings, Lang.Tran("leaderboard-players")));

			SingleLeaderboardDialog board = Current<SingleLeaderboardDialog>();
			Assert.Equal(Lang.Tran("leaderboard-players"), Label(board, "Frame/Title"));
			// Two rows are expected: the player and the account that founded Pack.
			RunUntil(() => board.GetComponentsInChildren<LeaderboardItem>().Length == 2);
			// Each row's Item is cast to PlayerTO to find Pack's founder, the first of its
			// members.
			LeaderboardItem founder = board.GetComponentsInChildren<LeaderboardItem>().Single(i => ((PlayerTO)i.Item).profile.clide == pack.Members[0]);
			Click(founder.gameObject);
			Assert.Equal("Pack", Label(Current<PlayerProfileDialog>(), "Frame/Alliance"));
			Click(Current<PlayerProfileDialog>(), "Frame/Close");

			Click(board, "Frame/Tabs/Alliances");
			// Only leaderboard requests of the Alliances type match, so the request for the
			// players board is passed over.
			Assert.Equal(LeaderboardType.Alliances, Sent(r => r.leaderboard != null && r.leaderboard.type == LeaderboardType.Alliances ? r.leaderboard : null).type);
			Click(board, "Frame/Search");
			SearchAllianceDialog search = Current<SearchAllianceDialog>();
			Find(search, "Frame/Input").GetComponent<UIInput>().Insert("Pa");
			Click(search, "Frame/Search");
			RunUntil(() => search.GetComponentsInChildren<AllianceRecommendedItem>().Any());
			// Searching "Pa" is expected to give exactly one result, Pack.
			Assert.Equal("Pack", search.GetComponentsInChildren<AllianceRecommendedItem>().Single().NameLabel.text);
		}

		[Fact]
		public void ThePointsEventButtonShowsTheTeamsAndATeamsContributions()
		{
			gameserver.Alliance mine = Found();
			Member(mine);

			Click(CanvasHud.Instance, "PointsEvent/Button");
			SingleLeaderboardDialog board = Current<SingleLeaderboardDialog>();
			Assert.Equal(Lang.Tran("points-event-1-name"), Label(board, "Frame/Title"));
			// The points event button asks for event-1's alliance board and titles it with the
			// event's name.
			Assert.Equal("event-1", Sent(r => r.alliancePointsEventLeaderboard).eventId);
			RunUntil(() => board.GetComponentsInChildren<PointsEventTierLeaderboardHeader>().Any());
			// With the default text, the first tier header reads "Ranks 1 - 10".
			Assert.Equal(Lang.Tran("leaderboard-ranks-title", "Ranks [min] - [max]").Replace("[min]", "1").Replace("[max]", "10"), Label(board.GetComponentInChildren<PointsEventTierLeaderboardHeader>(), "Title"));

			Click(Find(board, "Frame/Boards/EventTiers/Mine"));
			ReqPointsEventContributionLeaderboard asked = Sent(r => r.contributionLeaderboard);
			Assert.Equal(mine.Info.id, asked.allianceId);
			Assert.Equal("event-1", asked.eventId);
			RunUntil(() => RootUI.Instance.GetCurrentDialog() is BasicDialog);
			// The contributions dialog has one line per contributor: the founder and the member
			// added above.
			Assert.Equal(2, Label(Current<BasicDialog>(), "Frame/Body").Split('\n').Length);
		}

		[Fact]
		public void AJoinRequestTheServerCannotAnswerEndsInAToast()
		{
			gameserver.Alliance gone = Others("Gone");
			AllianceProfileDialog profile = ProfileFromFinder();
			lock (server.Players)
			{
				// The alliance is removed after its profile has opened, so the screen still offers
				// Join while the server can no longer find it.
				server.Alliances.Remove(gone);
			}
			Click(profile, "Frame/Pages/Info/Join");
			Click(Button(Current<BasicDialog>(), "Yes"));

			Sent(r => r.requestMembership);
			RunUntil(() => RootUI.Instance.GetComponentInChildren<AlertToast>() != null);
			// The toast shows the join failure text with the alliance name filled in, and the
			// player is left with no membership request.
			Assert.Equal(Lang.Tran("alliance-join-fail", "alliance", "Gone", "There was a problem requesting to join this kingdom"), RootUI.Instance.GetComponentInChildren<AlertToast>().message.text);
			Assert.Null(Profile.MembershipRequest);
		}

		/// <summary>
		/// The profile of the alliance the finder recommends first, opened from its row.
		/// </summary>
		private AllianceProfileDialog ProfileFromFinder()
		{
			Click(CanvasHud.Instance, "Alliance");
			Click(Current<JoinAllianceDialog>(), "Frame/Join");
			FindAllianceDialog find = Current<FindAllianceDialog>();
			// The finder's rows load after an answer, so the test waits for them before clicking
			// the first one.
			RunUntil(() => find.GetComponentsInChildren<AllianceRecommendedItem>().Any());
			Click(find.GetComponentInChildren<AllianceRecommendedItem>().gameObject);
			return Current<AllianceProfileDialog>();
		}

		private static GameObject Button(BasicDialog dialog, string text)
		{
			// Matches the first ButtonSymbol whose first internal label reads exactly text; First
			// throws InvalidOperationException when none matches.
			return dialog.GetComponentsInChildren<ButtonSymbol>().First(b => b.InternalLabels.Length > 0 && b.InternalLabels[0].text == text).gameObject;
		}

		/// <summary>
		/// Opens the war screen through the HUD's Alliance button and the hub's War button, so the
		/// player has to be in an alliance already for the hub to open.
		/// </summary>
		private AllianceLeagueRaidDialog OpenWar()
		{
			Click(CanvasHud.Instance, "Alliance");
			Click(Current<AllianceHubDialog>(), "Frame/Buttons/War");
			return Current<AllianceLeagueRaidDialog>();
		}

		/// <summary>
		/// The player in another account's open alliance, joined as its request and claim do it.
		/// </summary>
		private gameserver.Alliance Joined(string name)
		{
			gameserver.Alliance alliance = Others(name);
			// The server's alliance info is turned into the client's alliance model and handed to
			// the join command.
			RequestJoinAllianceCommand.StartCoroutine(Session.Instance.Alliances.PopulateFromTO(alliance.Info));
			Sent(r => r.requestMembership);
			Poll();
			// A Poll brings in the server's answer, then RunUntil waits until the client holds the
			// alliance.
			RunUntil(() => Session.Instance.MyAlliance != null);
			// The dialogs the join opened are closed, and two frames are run before the calling
			// test starts clicking.
			RootUI.Instance.CloseAllDialogs();
			RunFrames(2);
			return alliance;
		}
	}
}
