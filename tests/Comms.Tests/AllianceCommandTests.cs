using System;
using System.Linq;
using comms;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using gameserver;
using Xunit;

namespace Comms.Tests
{
	/// <summary>
	/// The alliance, war, elite and leaderboard commands as their callers run them, in a game
	/// started against the game server stand-in.
	/// </summary>
	[Collection("game")]
	public class AllianceCommandTests : GameTest
	{
		/// <summary>
		/// xUnit makes a new instance for each test, so every test gets its own server and game,
		/// and the server is started before the game.
		/// </summary>
		public AllianceCommandTests()
		{
			StartServer();
			StartGame();
		}

		[Fact]
		public void TheFounderApprovesOneApplicantAndDeclinesAnother()
		{
			gameserver.Alliance mine = Found();
			Player welcome = Applicant(mine), refused = Applicant(mine);

			ApproveMembershipCommand.Approve(welcome.Clide);
			ApproveMembershipCommand.Decline(refused.Clide, "full");
			// Only the decline for the refused applicant matches; the approval for welcome, sent
			// first, gives null and is passed over.
			Sent(r => r.approveMembership != null && r.approveMembership.clide == refused.Clide ? r.approveMembership : null);

			// Both applicants are checked on the server side, and the decline's comment is kept
			// with the rejected request.
			Assert.Contains(welcome.Clide, mine.Approved);
			Assert.Equal(AllianceMembershipRequestTO.AllianceMembershipStatus.APPROVED, welcome.State.membershipRequest.status);
			Assert.Equal(AllianceMembershipRequestTO.AllianceMembershipStatus.REJECTED, refused.State.membershipRequest.status);
			Assert.Equal("full", refused.State.membershipRequest.comment);
		}

		[Fact]
		public void TheFounderPromotesAMemberAndThenAbdicatesToThem()
		{
			gameserver.Alliance mine = Found();
			AllianceMember other = Member(mine);
			AllianceMember me = Session.Instance.MyAlliance.Members.Find(Profile.Clide);

			ChangeAllianceRoleCommand.CreateAndEnqueue(other, AllianceUtils.GetRole("officer"));
			Assert.Equal("officer", Sent(r => r.changeRole).newRole);
			Assert.Equal("officer", mine.Roles[other.Clide]);

			// Abdication swaps the roles: other becomes leader and the founder drops to member,
			// both on the client's member objects and in the server's role table.
			AbdicateAllianceRoleCommand.CreateAndEnqueue(other, me);
			Assert.Equal(other.Clide, Sent(r => r.abdicate).newKingClide);
			Assert.Equal("leader", other.Role.id);
			Assert.Equal("member", me.Role.id);
			Assert.Equal("leader", mine.Roles[other.Clide]);
			Assert.Equal("member", mine.Roles[me.Clide]);
		}

		[Fact]
		public void TheOnlineStatusGivesEachMemberTheTimeTheServerLastSawThem()
		{
			gameserver.Alliance mine = Found();
			AllianceMember other = Member(mine);
			bool answered = false;

			// The answer comes asynchronously, so the callback only raises a flag for RunUntil to
			// wait on.
			GetOnlineStatusCommand.Request(Session.Instance.MyAlliance, resp => answered = true, null);
			RunUntil(() => answered);

			Assert.Equal(server.Players.FindByClide(other.Clide).LastSeen, other.LastOnlineTime);
		}

		[Fact]
		public void AContributionSpendsGoldAndShowsInTheProjects()
		{
			gameserver.Alliance mine = Found();
			AllianceProjectTemplate project = Config.Shared.allianceProjects[0];
			int gold = Profile.Resources.Get(ResourceType.GOLD);
			bool contributed = false, loaded = false;

			// The projects are fetched after the donation, so the client's project states include
			// it.
			ContributeToAllianceProjectCommand.Request(project, 100, ServerTime.Instance.GetCurrentTimeLong(), resp => contributed = true, null);
			RunUntil(() => contributed);
			GetAllianceProjectsCommand.Request(Session.Instance.MyAlliance, resp => loaded = true, null);
			RunUntil(() => loaded);

			// Example: 1000 gold before means 900 after, and both the server's project and the
			// client's matching state show 100 donated.
			Assert.Equal(gold - 100, Profile.Resources.Get(ResourceType.GOLD));
			Assert.Equal(100, mine.Projects[project.id].totalDonated);
			Assert.Equal(100, Session.Instance.MyAlliance.Projects.States.Single(s => s.TemplateId == project.id).TotalDonated);
		}

		[Fact]
		public void AWarNodeAttackGoesToBattleAndPaysTheLeaguesCost()
		{
			Found();
			Player rival = server.Players.Create(null);

			AttackWarNodeCommand.StartCoroutine(new WarNodeTO { nodeId = "node-1" });
			BattleSetupTroopSelector selector = null;
			RunUntil(() => (selector = RootUI.Instance.GetCurrentDialog() as BattleSetupTroopSelector) != null);
			// Confirmation is tried again on each pass until the selector reports that it is
			// confirmed.
			RunUntil(() => { selector.ConfirmSelectionIfLegal(); return selector.Confirmed; });
			RunUntil(() => Session.Instance.Scenes.AtBattle());

			Assert.Equal("node-1", Sent(r => r.attackContestNode).contestNodeId);
			Assert.Equal(rival.Clide, TileWorld.Primary.Setup.Defender.Clide);
			// Only battle payments of type WAR_NODE match; the first resource spent must equal the
			// battle cost of the first league level.
			Assert.Equal(Config.Shared.leagueLevelConfigs[0].battleCost.amount, Sent(r => r.payForBattle != null && r.payForBattle.battleType == BattleType.WAR_NODE ? r.payForBattle : null).spendResource[0].amount);
		}

		[Fact]
		public void ScoutingARivalVisitsTheirBase()
		{
			Player rival = server.Players.Create(null);

			ScoutWarRivalCommand.StartVisitCoroutine(rival.Clide, "node-1");
			RunUntil(() => WorldView.Current != null && WorldView.Current.World.Setup is VisitWorldSetup);

			Assert.Equal("node-1", Sent(r => r.scoutWarRival).contestNodeId);
			Assert.Equal(rival.Clide, ((VisitWorldSetup)WorldView.Current.World.Setup).Defender.Clide);
		}

		[Fact]
		public void WarProgressBringsBackTheAlliancesRunningLeague()
		{
			Found();
			StartKingdomLeagueCommand.Start(Config.Shared.contests[0]);
			Sent(r => r.startKingdomLeague);
			// The league is cleared on the client after it starts, so the stage asserted below can
			// come back only from the war progress answer.
			Profile.Contests.ClearContest(ContestType.KDLEAGUE);

			Session.Instance.Network.Enqueue(new GetWarProgressCommand());
			Sent(r => r.getWarProgress);
			Poll();

			Assert.Equal("kingdom-league-in-progress", Profile.Contests.KingdomLeague.StageTemplate.id);
		}

		[Fact]
		public void LeavingAnEliteStageSettlesItsHonourOnBothSides()
		{
			EliteModeInProgress stage = new EliteModeInProgress();
			// The stage is prepared by hand with a post honour adjustment of 50, so no league has
			// to run first.
			stage.Prep(Session.Instance.Contests, new ContestTemplate { id = "elite-mode" }, new ContestStage { id = "elite-mode-in-progress", postHonourAdjust = 50 });
			int honour = Profile.Resources.Get(ResourceType.HONOUR);

			ReconcileEliteStageCommand.CreateAndEnqueue(stage, new EliteModePost());
			ReqReconcileEliteStage sent = Sent(r => r.reconcileEliteStage);

			Assert.Equal("elite-mode", sent.contestId);
			Assert.Equal("elite-mode-in-progress", sent.stageId);
			// Example: 300 honour before gives 350 after, both in the client's resources and in
			// the profile the server keeps for the player.
			Assert.Equal(honour + 50, Profile.Resources.Get(ResourceType.HONOUR));
			Assert.Contains(Me.State.profile.resources, r => r.type == ResourceType.HONOUR && r.amount == honour + 50);
		}

		[Fact]
		public void TheDashboardAndTheContributionBoardRankThePlayers()
		{
			gameserver.Alliance mine = Found();
			Member(mine);
			WolfServiceResult result = new WolfServiceResult();
			LeaderboardDataTO contributions = null;

			Session.Instance.StartCoroutine(new GetLeaderboardDashboardCommand().Execute(result));
			RunUntil(() => result.Finished);
			GetPointsEventContributionLeaderboard.Request(mine.Info.id, "event-1", board => contributions = board, null);
			RunUntil(() => contributions != null);

			// Four boards come back on the dashboard. The contribution board lists two players:
			// the founder and the member added above.
			Assert.Equal(4, result.Response.leaderboardDashboard.leaderboards.Length);
			Assert.Contains(result.Response.leaderboardDashboard.leaderboards[0].items, i => i.player.profile.clide == Profile.Clide);
			Assert.Equal(2, contributions.items.Length);
			Assert.Contains(contributions.items, i => i.player.profile.clide == Profile.Clide);
		}

		/// <summary>
		/// Another account asking to join the alliance.
		/// </summary>
		private Player Applicant(gameserver.Alliance alliance)
		{
			Player other = server.Players.Create(null);
			// The request is written under the lock on server.Players, as is every direct change
			// to the server's records in these tests.
			lock (server.Players)
			{
				alliance.Requests[other.Clide] = new AllianceMembershipRequestTO();
			}
			return other;
		}
	}
}
