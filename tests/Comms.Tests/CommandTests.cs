/*
 * Runs each command from the entry point its callers use, against a running game server and a
 * started game. Each test then checks up to three things: the local profile or world, the request
 * the server received (read through Sent), and the server's own state reached through server, Me
 * and other players. Some tests make direct edits to server state, always while holding the lock
 * on server.Players. Failure paths are shown by stopping the server, issuing a ticket for the
 * player, or purging the network queue, and then checking the log lines and network status that
 * follow. Poll asks the server for news as the timed poller would, which is how answers that
 * arrive by notification reach the game.
 */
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
	/// Each command's job as its callers run it, in a game started against the game server
	/// stand-in: the local change, the request the server received, and what its answer did.
	/// </summary>
	[Collection("game")]
	public class CommandTests : GameTest
	{
		/// <summary>
		/// The server is started before the game, so the game has a server to connect to from the
		/// start.
		/// </summary>
		public CommandTests()
		{
			StartServer();
			StartGame();
		}

		[Fact]
		public void HarvestAddsTheMinesGoldAndTellsTheServerWhichBuilding()
		{
			// The first entity that has a harvest component is the mine used here.
			ResourceHarvestEntity mine = Profile.World.Entities.Entities.Select(e => e.FindComponent<ResourceHarvestEntity>()).First(h => h != null);
			int gold = Profile.Resources.Get(ResourceType.GOLD);

			HarvestResourceCommand.CreateAndEnqueue(mine);
			ReqHarvestResource sent = Sent(r => r.harvestResource);

			Assert.Equal((int)mine.Entity.Id, sent.buildingId);
			// Gold goes up by exactly the amount the server's request records as harvested.
			Assert.Equal(gold + sent.harvested.amount, Profile.Resources.Get(ResourceType.GOLD));
		}

		[Fact]
		public void AnUpgradeStartsAndFinishesOnTheCastle()
		{
			EntityBuilding castle = Profile.World.Entities.IterateBuildings().First(b => b.Template.id == "castle-1");

			// The castle is marked as upgrading as soon as the command is enqueued. The request
			// names the next level's template.
			StartUpgradeBuildingCommand.CreateAndEnqueue(castle, castle.FindNextLevel());
			Assert.True(castle.BeingUpgraded);
			Assert.Equal("castle-2", Sent(r => r.upgradeBuilding).upgradeTargetTemplateId);

			// Finishing is started as a sequence of its own. The work flag clears later, so the
			// test waits for it.
			new FinishBuildingWorkCommand(castle).StartSequence();
			Assert.Equal("castle-2", Sent(r => r.finishBuilding).upgradeTargetTemplateId);
			RunUntil(() => !castle.WorkInProgress);
		}

		[Fact]
		public void ChargingTheMineSpendsItsCostAndStartsTheFirstCharge()
		{
			EntityBuildingCharges mine = Profile.World.Entities.Entities.Select(e => e.FindComponent<EntityBuildingCharges>()).First(c => c != null);
			int gold = Profile.Resources.Get(ResourceType.GOLD);

			// The first charge costs 100 gold. It sets both the request's charge and the
			// building's charge count to 1.
			ChargeBuildingCommand.TryAndEnqueue(mine);
			ReqChargeBuilding sent = Sent(r => r.chargeBuilding);

			Assert.Equal((int)mine.Entity.Id, sent.buildingId);
			Assert.Equal(1, sent.newCharge);
			Assert.Equal(1, mine.Charges);
			Assert.Equal(gold - 100, Profile.Resources.Get(ResourceType.GOLD));
		}

		[Fact]
		public void SwitchingTheCastlesVariantNamesItOnBothSides()
		{
			EntityBuilding castle = Profile.World.Entities.IterateBuildings().First(b => b.Template.id == "castle-1");

			// The chosen variant name ends up in the request and on the castle entity.
			SwitchBuildingVariantCommand.Enqueue(castle, "winter");
			ReqSwitchBuildingVariant sent = Sent(r => r.switchBuildingVariant);

			Assert.Equal((int)castle.Entity.Id, sent.buildingId);
			Assert.Equal("winter", sent.variantId);
			Assert.Equal("winter", castle.Entity.VariantName);
		}

		[Fact]
		public void BuyingGoldSpendsDiamonds()
		{
			int gold = Profile.Resources.Get(ResourceType.GOLD);
			int diamonds = Profile.Resources.Get(ResourceType.DIAMONDS);

			// Buys 100 gold for 10 diamonds. Both totals change locally, and the server's copy of
			// the profile shows the new gold.
			BuyResourceCommand.CreateAndEnqueue(new Resource { type = ResourceType.GOLD, amount = 100 }, new Resource { type = ResourceType.DIAMONDS, amount = 10 });
			Sent(r => r.buyResource);

			Assert.Equal(gold + 100, Profile.Resources.Get(ResourceType.GOLD));
			Assert.Equal(diamonds - 10, Profile.Resources.Get(ResourceType.DIAMONDS));
			Assert.Contains(Me.State.profile.resources, r => r.type == ResourceType.GOLD && r.amount == gold + 100);
		}

		[Fact]
		public void NamingTheVillageRenamesThePlayerOnBothSides()
		{
			// The new name is set on both the local profile and the server's profile.
			NamePlayerCommand.CreateAndEnqueue("Wolfden");
			Sent(r => r.reqNameVillage);

			Assert.Equal("Wolfden", Profile.Name);
			Assert.Equal("Wolfden", Me.State.profile.name);
		}

		[Fact]
		public void LevellingUpSpendsTheXpAndRecordsTheLevel()
		{
			PlayerLevel[] levels = Config.Shared.playerLevels;
			// The level-up waits until the news popup that the home world shows on arrival is closed.
			RunUntil(() => RootUI.Instance.GetCurrentDialog() is NewsFeed);
			RootUI.Instance.CloseAllDialogs();
			// Adding exactly the XP needed for the second level triggers the level-up. It spends
			// all of that XP, leaving 0, and the server records the new level.
			Profile.Resources.Add(ResourceType.XP, levels[1].xpRequired);

			Sent(r => r.playerLevelUp);

			Assert.Equal(0, Profile.Resources.Get(ResourceType.XP));
			Assert.Equal(levels[1].level, Me.State.profile.level);
		}

		[Fact]
		public void ACompletedQuestPaysItsRewardOnce()
		{
			// The castle quest can be completed at the start of the game, and completing it pays
			// 50 gold.
			QuestStatus quest = Profile.Quests.GetQuestStatus("castle-quest");
			int gold = Profile.Resources.Get(ResourceType.GOLD);
			Assert.True(quest.CanComplete());

			quest.Complete();

			Assert.Equal("castle-quest", Sent(r => r.completeQuest).questId);
			Assert.Equal(gold + 50, Profile.Resources.Get(ResourceType.GOLD));
			// The quest can't be completed a second time.
			Assert.False(quest.CanComplete());
		}

		[Fact]
		public void ATutorialGiftIsClaimedOnce()
		{
			TutorialGift gift = new TutorialGift { id = "welcome", rewards = new BaseReward[] { new CurrencyReward { resource = new Resource { type = ResourceType.DIAMONDS, amount = 5 } } } };
			int diamonds = Profile.Resources.Get(ResourceType.DIAMONDS);

			// The second claim is rejected locally with a log line, so diamonds go up by only 5 in
			// all.
			ClaimTutorialGiftCommand.CreateAndEnqueue(gift);
			Assert.Equal("welcome", Sent(r => r.claimTutorialGift).tutorialGiftId);
			ClaimTutorialGiftCommand.CreateAndEnqueue(gift);

			Assert.Equal(diamonds + 5, Profile.Resources.Get(ResourceType.DIAMONDS));
			Assert.Contains(log, l => l.Contains("Already claimed gift 'welcome'"));
		}

		[Fact]
		public void ConfirmingTheRivalFactionSwapsFactionAndTroops()
		{
			FactionConfig rival = Profile.Faction.Faction.rivalFaction;

			// Confirming the rival faction is sent as a swap. It replaces the unlocked troops with
			// sniper-1 alone and sets the faction-confirmed switch.
			ConfirmFactionCommand.CreateAndEnqueue(rival);

			Assert.True(Sent(r => r.confirmFaction).swap);
			Assert.Same(rival, Profile.Faction.Faction);
			Assert.Equal(new[] { "sniper-1" }, Profile.Troops.GetTroopsUnlocked().Select(t => t.id));
			Assert.True(Profile.Info.HasSwitch("faction-confirmed"));
		}

		[Fact]
		public void SwitchesAndTheGameRatingReachTheServer()
		{
			// The switch name is sent in the switches update.
			Profile.Info.SetSwitch("music-off", true);
			Assert.Contains("music-off", Sent(r => r.updateSwitches).switches);

			// Dismissing and then confirming both set their times, and both must be above zero in
			// the request.
			Profile.DismissRateGame();
			Profile.ConfirmRateGame();
			ReqUpdateRateGame rating = Sent(r => r.updateRateGame);
			Assert.Equal("1.0.0.20", rating.rateGameClientVersion);
			Assert.True(rating.rateGameDismissedTime > 0 && rating.rateGameConfirmedTime > 0);
		}

		[Fact]
		public void StonesRechargeUpToTheCapAndTheFreeTopupFillsThem()
		{
			// Before this the profile holds 10 stones. Spending 3 leaves 7, and setting the
			// harvest time to 0 lets the recharge run now. It harvests cap - 7, which fills the
			// stones up to the cap.
			int cap = Profile.Resources.GetCap(ResourceType.STONES, true);
			Profile.Resources.Spend(ResourceType.STONES, 3);
			Profile.profileExtraTo.stonesHarvestTime = 0;

			HarvestStonesCommand.TryCreateAndEnqueue();
			Assert.Equal(cap - 7, Sent(r => r.harvestStones).harvested);
			Assert.Equal(cap, Profile.Resources.Get(ResourceType.STONES));

			// Spending the whole cap leaves 0 stones. The free top-up then adds 10, so 10 remain,
			// and one free top-up is used up.
			Profile.Resources.Spend(ResourceType.STONES, cap);
			Assert.Equal(Config.Shared.globals.initialFreeBattleStoneTopups, Profile.profileExtraTo.freeBattleStoneTopups);
			FreeTopupCommand.CreateAndEnqueue();
			Assert.Equal(10, Sent(r => r.freeTopup).amount);
			Assert.Equal(10, Profile.Resources.Get(ResourceType.STONES));
			Assert.Equal(Config.Shared.globals.initialFreeBattleStoneTopups - 1, Profile.profileExtraTo.freeBattleStoneTopups);
		}

		[Fact]
		public void CreatingAnAllianceMakesThePlayerItsFounder()
		{
			// A random flag is made from seed 1. The test waits until the session has the new
			// alliance, and the server must list the player as one of its members.
			CreateAllianceCommand.StartCoroutine("Wolves", "Welcome", "Howl", AllianceTO.AllianceType.OPEN, ConfigUtils.RandomAllianceFlag(1));
			RunUntil(() => Session.Instance.MyAlliance != null);

			Assert.Equal("Wolves", Session.Instance.MyAlliance.Name);
			Assert.Contains(server.Alliances.All(), a => a.Info.name == "Wolves" && a.Members.Contains(Profile.Clide));
		}

		[Fact]
		public void JoiningAnOpenAllianceIsApprovedAndClaimed()
		{
			gameserver.Alliance open = Others("Pack");

			RequestJoinAllianceCommand.StartCoroutine(Session.Instance.Alliances.PopulateFromTO(open.Info));
			Sent(r => r.requestMembership);
			// The approval reaches the game only through a poll. The session's alliance is set
			// after that.
			Poll();
			RunUntil(() => Session.Instance.MyAlliance != null);

			Assert.Equal(open.Info.id, Session.Instance.MyAlliance.Id);
			Assert.Contains(Profile.Clide, open.Members);
		}

		[Fact]
		public void LeavingTheOnlyMembershipClosesTheAlliance()
		{
			CreateAllianceCommand.StartCoroutine("Wolves", "", "", AllianceTO.AllianceType.OPEN, ConfigUtils.RandomAllianceFlag(1));
			RunUntil(() => Session.Instance.MyAlliance != null);

			// The player is the alliance's only member, so leaving removes the alliance from the
			// server and clears the session's alliance.
			LeaveAllianceCommand.StartDepartureSequence();
			Sent(r => r.leaveAlliance);

			Assert.Null(Session.Instance.MyAlliance);
			Assert.Empty(server.Alliances.All());
		}

		[Fact]
		public void TheFounderKicksAMember()
		{
			CreateAllianceCommand.StartCoroutine("Wolves", "", "", AllianceTO.AllianceType.OPEN, ConfigUtils.RandomAllianceFlag(1));
			RunUntil(() => Session.Instance.MyAlliance != null);
			Player other = server.Players.Create(null);
			gameserver.Alliance mine = server.Alliances.Find(Session.Instance.MyAlliance.Id);
			// The other player is added as a member straight on the server, under the same lock
			// the test uses for other direct server edits.
			lock (server.Players)
			{
				mine.Members.Add(other.Clide);
				mine.Roles[other.Clide] = "member";
			}
			bool loaded = false;
			// The member list is fetched first, because the kick takes a member object from it.
			GetAllianceMembersCommand.Request(Session.Instance.MyAlliance, resp => loaded = true, null);
			RunUntil(() => loaded);

			KickAllianceMemberCommand.CreateAndEnqueue(Session.Instance.MyAlliance.Members.AllMembers.First(m => m.Clide == other.Clide), "bye");
			Sent(r => r.kickMember);

			Assert.DoesNotContain(other.Clide, mine.Members);
			// The kicked player is gone from the alliance's members and has a KICKED membership
			// notification waiting.
			Assert.Contains(other.Notifications, n => n.membership != null && n.membership.status == AllianceMembershipRequestTO.AllianceMembershipStatus.KICKED);
		}

		[Fact]
		public void AChatMessageReachesTheOtherPlayers()
		{
			Player other = server.Players.Create(null);

			// A message in the global channel reaches the other player's notifications with the
			// sender's id.
			SendChatCommand.CreateAndEnqueue("hello", Session.Instance.Chat.FindScopeChannel(ChatTO.Scope.GLOBAL, true));
			Sent(r => r.sendChat);

			Assert.Contains(other.Notifications, n => n.chat != null && n.chat.message == "hello" && n.chat.senderClide == Profile.Clide);
		}

		[Fact]
		public void AReportNamesThePlayerAndTheReason()
		{
			ReportOffenceCommand.ReportPlayer("rude", ReportReason.PLAYER_NAME, null);
			ReqReportOffence sent = Sent(r => r.reportOffence);

			Assert.Equal("rude", sent.clide);
			Assert.Equal(ReportReason.PLAYER_NAME, sent.reason);
		}

		[Fact]
		public void TheHonourLeaderboardRanksThePlayers()
		{
			Player other = server.Players.Create(null);
			// The other player holds 1000 honour, which puts them first on the board and this
			// player second.
			other.State.profile.resources = new[] { new Resource { type = ResourceType.HONOUR, amount = 1000 } };
			WolfServiceResult result = new WolfServiceResult();

			Session.Instance.StartCoroutine(new GetLeaderboardCommand { Type = LeaderboardType.PLAYER_HONOR }.Execute(result));
			RunUntil(() => result.Finished);

			LeaderboardDataTO board = result.Response.leaderboard.leaderboard;
			Assert.Equal(other.Clide, board.items[0].player.profile.clide);
			Assert.Equal(2, board.myPosition);
		}

		[Fact]
		public void AContestStartsOnceAndAgainAnswersTheRunningOne()
		{
			ContestTemplate league = Config.Shared.contests[0];

			StartKingdomLeagueCommand.Start(league);
			Sent(r => r.startKingdomLeague);
			// The second start for the same contest is answered as already started, yet the server
			// still received two start requests for it.
			StartKingdomLeagueCommand.Start(league);
			RunUntil(() => log.Exists(l => l.Contains("Contest already started")));

			Assert.Equal(2, Me.Received.Count(r => r.startKingdomLeague != null && r.startKingdomLeague.contestId == league.id));
		}

		[Fact]
		public void ANudgeNamesTheContestAndItsStage()
		{
			// The contest id, template id and stage id are sent through unchanged.
			NudgeContestCommand.CreateAndEnqueue("contest-1", new ContestTemplate { id = "kingdom-league" }, new ContestStage { id = "in-progress" });
			ReqNudgeContest sent = Sent(r => r.nudgeContest);

			Assert.Equal("contest-1", sent.contestId);
			Assert.Equal("kingdom-league", sent.contestTemplateId);
			Assert.Equal("in-progress", sent.stageId);
		}

		[Fact]
		public void APvPSearchFindsAnotherPlayerAndGoesToBattle()
		{
			Player other = server.Players.Create(null);

			FindPlayerToAttackPvPCommand.StartCoroutine();
			BattleSetupTroopSelector selector = null;
			RunUntil(() => (selector = RootUI.Instance.GetCurrentDialog() as BattleSetupTroopSelector) != null);
			// Confirmation is tried again every frame until the selection is legal, and only then
			// is the battle entered.
			RunUntil(() => { selector.ConfirmSelectionIfLegal(); return selector.Confirmed; });
			RunUntil(() => Session.Instance.Scenes.AtBattle());

			Assert.Equal(BattleType.PVP, Sent(r => r.findPlayerToAttack).battleType);
			// The battle's defender is the other player the server found.
			Assert.Equal(other.Clide, TileWorld.Primary.Setup.Defender.Clide);
		}

		[Fact]
		public void ACampaignBattleStartsAndItsResultIsSaved()
		{
			Profile.Info.SetSwitch("tutorial-noTroopSelect", true, false);
			PlayerCampaignNode node = Profile.Campaign.FindGroup(Config.Shared.campaignGroups[0], true).GetCurrentNode();

			StartCampaignCommand.StartCoroutine(node);
			RunUntil(() => Session.Instance.Scenes.AtBattle());
			Assert.Equal(node.NodeTemplate.id, Sent(r => r.startCampaignBattle).campaignNodeId);

			SaveCampaignCommand.CreateAndEnqueue(node, TileWorld.Primary);
			Assert.Equal(node.NodeTemplate.id, Sent(r => r.saveCampaignBattle).battleLog.campaignNodeId);
		}

		[Fact]
		public void AReplayIsFetchedAndWatched()
		{
			Player other = server.Players.Create(null);
			lock (server.Players)
			{
				// A replay saved on the server carries the current battle config version. It is
				// saved under the server-players lock.
				server.Battles.Save(new BattleResultTO
				{
					battleId = "battle-1",
					attackerClide = other.Clide,
					defenderClide = Profile.Clide,
					replay = new BattleReplayTO { configVersion = Config.WorldConfig.battleConfigVersion, engineVersion = 16 }
				}, Me.State);
			}

			// Fetching the replay opens a world whose setup is the replay setup.
			ReplayAttackCommand.StartCoroutine(new BattleReplayId { AttackClide = other.Clide, ReplayId = "battle-1", battleType = BattleType.PVP });
			RunUntil(() => WorldView.Current != null && WorldView.Current.World.Setup is ReplayWorldSetup);

			Assert.Equal("battle-1", Sent(r => r.replay).replayId);
		}

		[Fact]
		public void ARedeemedPromoCodeWorksOnce()
		{
			RespRedeemPromoCode.RedeemPromoCodeResult? first = null, second = null;

			// The same code redeemed twice works the first time and fails the second.
			RedeemPromoCode.Send("WELCOME", r => first = r);
			RunUntil(() => first != null);
			RedeemPromoCode.Send("WELCOME", r => second = r);
			RunUntil(() => second != null);

			Assert.Equal(RespRedeemPromoCode.RedeemPromoCodeResult.RESULT_SUCCESS, first);
			Assert.NotEqual(RespRedeemPromoCode.RedeemPromoCodeResult.RESULT_SUCCESS, second);
		}

		[Fact]
		public void AnRpcWhileOfflineCallsItsOfflineHandler()
		{
			server.Stop();
			bool offline = false;
			// The result starts out as success, so seeing null afterwards proves the offline
			// handler replaced it.
			RespRedeemPromoCode.RedeemPromoCodeResult? result = RespRedeemPromoCode.RedeemPromoCodeResult.RESULT_SUCCESS;

			RedeemPromoCode.Send("WELCOME", r => { result = r; offline = true; });
			RunUntil(() => offline);

			Assert.Null(result);
		}

		[Fact]
		public void ABatchRefusedWith503RaisesItsIncidentAndClearsTheQueue()
		{
			// With a ticket issued, the server refuses the batch. The network shuts down, a log
			// line says the player logged in on another device, and the name request never
			// arrives.
			server.Players.IssueTicket(Me);

			NamePlayerCommand.CreateAndEnqueue("Wolfden");
			RunUntil(() => Session.Instance.Network.Status == WolfNetwork.WolfNetworkStatus.Shutdown);

			Assert.Contains(log, l => l.Contains("logged in on another device"));
			Assert.DoesNotContain(Me.Received, r => r.reqNameVillage != null);
		}

		[Fact]
		public void AFailedPreSyncIsTakenAsNoUser()
		{
			// The queue is purged first, so no earlier request is still waiting.
			Session.Instance.Network.Purge();
			server.Players.IssueTicket(Me);
			bool answered = false;
			WolfServiceResp response = new WolfServiceResp();

			new PreSyncCommand().Execute(resp => { answered = true; response = resp; }, null);
			RunUntil(() => answered);

			Assert.Null(response);
			Assert.Contains(log, l => l.Contains("PreSync request failed - assuming no user"));
			// Unlike a refused batch, a failed presync calls back with a null response and does
			// not shut down the network.
			Assert.NotEqual(WolfNetwork.WolfNetworkStatus.Shutdown, Session.Instance.Network.Status);
		}

		[Fact]
		public void AnAnswerForACommandNoLongerWaitedForIsLogged()
		{
			WolfNetwork network = Session.Instance.Network;
			NamePlayerCommand.CreateAndEnqueue("Wolfden");
			RunUntil(() => network.Status == WolfNetwork.WolfNetworkStatus.Sending);

			// Purging while a request is in flight means its answer matches no waiting command.
			// That is logged, and the network goes back to queueing.
			network.Purge();
			RunUntil(() => network.Status == WolfNetwork.WolfNetworkStatus.Queueing);

			Assert.Contains(log, l => l.Contains("Could not find command mapped to"));
		}

		/// <summary>
		/// Polls now, as the poller does every poll interval, and waits for the answer.
		/// </summary>
		private void Poll()
		{
			// The command runs as a coroutine on the session, and the helper waits until it
			// reports finished.
			WolfServiceResult result = new WolfServiceResult();
			Session.Instance.StartCoroutine(new PollCommand().Execute(result));
			RunUntil(() => result.Finished);
		}
	}
}
