/*
 * Drives multi-screen journeys through the running game. Each test opens a screen from the HUD or
 * from the previous dialog and clicks through it by object path. It waits with RunUntil for
 * anything that loads asynchronously, then checks both the widgets shown and the request the
 * server received. The private helpers seed the server before a test starts: DefendAgainstARaider
 * stores a PvP defence against the player, and ChatMessageFrom posts a global chat message; both
 * run a PollCommand so the client picks the notification up. OpenSquadSelection starts a PvP
 * search and returns its squad screen, and WinWithATrooperOneShortOfItsNextLevel builds on it to
 * reach a won battle's result screen.
 */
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
	/// Screens that lead one to the next, each from its own opener and buttons: finding and joining
	/// an alliance, the battle history and its replays, the squad chosen before a battle, and the
	/// screen after it.
	/// </summary>
	[Collection("game")]
	public class ScreenFlowTests : ScreenTestBase
	{
		[Fact]
		public void AnAllianceFoundBySearchIsJoinedFromItsProfile()
		{
			// pack is the alliance the recommended list and the search are expected to show; its
			// name, its single member and its id are all compared later in the test.
			gameserver.Alliance pack = Others("Pack");

			Click(CanvasHud.Instance, "Alliance");
			Click(Current<JoinAllianceDialog>(), "Frame/Join");
			FindAllianceDialog find = Current<FindAllianceDialog>();
			GameObject recommended = Find(find, "Frame/Pages/Recommended/Table");
			// The recommended table fills asynchronously, so the test waits for at least one row
			// before reading the first row's name.
			RunUntil(() => recommended.GetComponentsInChildren<AllianceRecommendedItem>().Any());
			Assert.Equal("Pack", recommended.GetComponentInChildren<AllianceRecommendedItem>().NameLabel.text);
			Click(find, "Frame/Tabs/Search");
			// The query is only the prefix Pa of Pack, and Single then fails unless exactly one
			// alliance comes back for that prefix.
			Find(find, "Frame/Pages/Search/Input").GetComponent<UIInput>().Insert("Pa");
			Click(find, "Frame/Pages/Search/Search");
			GameObject results = Find(find, "Frame/Pages/Search/Table");
			RunUntil(() => results.GetComponentsInChildren<AllianceRecommendedItem>().Any());
			AllianceRecommendedItem row = results.GetComponentsInChildren<AllianceRecommendedItem>().Single();
			Assert.Equal("Pack", row.NameLabel.text);

			// Clicking a result row opens that alliance's profile dialog, titled with its name.
			Click(row.gameObject);
			AllianceProfileDialog profile = Current<AllianceProfileDialog>();
			Assert.Equal("Pack", Label(profile, "Frame/Title"));
			Click(profile, "Frame/Tabs/Members");
			// Member rows appear only after the Members tab has loaded them; the one row's Clide
			// must equal the alliance's only member.
			RunUntil(() => profile.GetComponentsInChildren<LeaderboardItem>().Any());
			Assert.Equal(pack.Members.Single(), profile.GetComponentsInChildren<LeaderboardItem>().Single().allianceMember.Clide);
			// The Join button lives on the Info page, so the test switches back to that tab before
			// pressing it.
			Click(profile, "Frame/Tabs/Info");
			Click(profile, "Frame/Pages/Info/Join");
			BasicDialog confirm = Current<BasicDialog>();
			// The confirmation is a generic dialog, so its Yes button is picked by the text of its
			// first internal label rather than by path.
			Click(confirm.GetComponentsInChildren<ButtonSymbol>().First(b => b.InternalLabels[0].text == "Yes").gameObject);

			// The request is checked as soon as Yes is pressed; the profile's MembershipRequest is
			// only set once the reply has been handled, hence the wait before its id is compared.
			Assert.Equal(pack.Info.id, Sent(r => r.requestMembership).allianceId);
			RunUntil(() => Profile.MembershipRequest != null);
			Assert.Equal(pack.Info.id, Profile.MembershipRequest.allianceId);
		}

		[Fact]
		public void TheBattleHistoryReplaysADefenceUntilThePlayerLeaves()
		{
			// Seeds one defence, battle-1, into the player's recent defences before the history is
			// opened.
			DefendAgainstARaider();

			Click(CanvasHud.Instance, "Hub");
			Click(Current<HubDialog>(), "Frame/Buttons/BattleHistory");
			BattleLogDialog history = Current<BattleLogDialog>();
			// The list panel starts hidden and only shows after a tab is chosen.
			Assert.False(Find(history, "Frame/List").activeSelf);
			Click(history, "Frame/Tabs/Defences");
			// The single defence fills the detail pane with the attacker's name, the faction as a
			// sentence and the sniper deployed by the replay's second input.
			Assert.Single(history.GetComponentsInChildren<BattleLogItem>());
			Assert.Equal("Raider", Label(history, "Frame/List/Detail/EnemyName"));
			Assert.Equal("Deployed by the Marauders", Label(history, "Frame/List/Detail/Deployed/Label"));
			Assert.Equal(Lang.Tran("troop-sniper-name"), Find(history, "Frame/List/Detail/Deployed/Grid").GetComponentInChildren<PortraitPanelSymbol>().Title);

			Click(history, "Frame/List/Detail/Replay");
			// A replay loads as a new world, so the test waits until a world view exists, its
			// setup is a ReplayWorldSetup and its HUD has been built.
			RunUntil(() => WorldView.Current != null && WorldView.Current.World.Setup is ReplayWorldSetup && WorldView.Current.HudUi != null);
			Assert.Equal("battle-1", Sent(r => r.replay).replayId);
			ReplayHud hud = (ReplayHud)WorldView.Current.HudUi;
			// Two frames let the HUD fill its labels before the title is read.
			RunFrames(2);
			Assert.Equal(Lang.Tran("loading-replay-offensive", "Replaying historical archive"), Label(hud, "Title"));

			Click(hud, "Exit");
			// Exit only opens a tooltip; pressing the tooltip's call-to-action button is what
			// leaves, after which the scene returns to the home land.
			Click(hud.ExitButton.TooltipAnchor.DisplayedTooltip.CtaButton.gameObject);
			RunUntil(() => Session.Instance.Scenes.AtHomeLand());
		}

		/// <summary>
		/// Another player's attack on the player's base, saved on the server and polled as the
		/// poller does, so that it is in the battle history.
		/// </summary>
		private void DefendAgainstARaider(string battleId = "battle-1")
		{
			// A second player on the server acts as the attacker; only its Clide is used.
			Player raider = server.Players.Create(null);
			// A PvP win by the raider at 40 destruction, stamped with current server time. Its
			// replay has two inputs: a camera track at tick 1 and a sniper deployed at (24, 11) at
			// tick 2. configVersion is the client's own battle config version.
			BattleResultTO defence = new BattleResultTO
			{
				battleId = battleId,
				type = BattleType.PVP,
				attackerClide = raider.Clide,
				attackerName = "Raider",
				attackerFaction = "marauders",
				defenderClide = Profile.Clide,
				attackerWon = true,
				destruction = 40,
				timestamp = (ulong)ServerTime.Instance.GetCurrentTimeLong(),
				replay = new BattleReplayTO
				{
					configVersion = Config.WorldConfig.battleConfigVersion,
					engineVersion = 16,
					inputs = new[]
					{
						new PlayerInputTO { type = PlayerInputTO.Type.TRACK_CAMERA, tickNumber = 1, camera = new PlayerInputCameraTO() },
						new PlayerInputTO { type = PlayerInputTO.Type.DEPLOY_TROOP, tickNumber = 2, deployTroop = new PlayerInputDeployTroopTO { troopId = "sniper-1", x = 24f, y = 11f, techniqueLevel = 1 } }
					}
				}
			};
			// Saving the battle and queuing the notification both happen under the lock on
			// server.Players, the same object ChatMessageFrom locks when it notifies.
			lock (server.Players)
			{
				server.Battles.Save(defence, Me.State);
				server.Players.Notify(Me, new NotificationTO { type = NotificationType.BATTLE_RESULT, battleResult = defence });
			}
			// A PollCommand run on the session's coroutine runner fetches the queued notification.
			// The helper waits until the defence with this id is in the profile's recent defences,
			// not merely until the poll finishes.
			WolfServiceResult poll = new WolfServiceResult();
			Session.Instance.StartCoroutine(new PollCommand().Execute(poll));
			RunUntil(() => Profile.Records.RecentDefences.Exists(d => d.battleId == battleId));
		}

		[Fact]
		public void AReplayInTheBattleHistoryIsSharedToTheChat()
		{
			// The player first founds an open alliance named Wolves with a random flag, and the
			// test waits until the session holds it before the defence is seeded.
			CreateAllianceCommand.StartCoroutine("Wolves", "", "", AllianceTO.AllianceType.OPEN, ConfigUtils.RandomAllianceFlag(1));
			RunUntil(() => Session.Instance.MyAlliance != null);
			DefendAgainstARaider();

			Click(CanvasHud.Instance, "Hub");
			Click(Current<HubDialog>(), "Frame/Buttons/BattleHistory");
			BattleLogDialog history = Current<BattleLogDialog>();
			Click(history, "Frame/Tabs/Defences");
			// Share opens a message entry dialog whose title is the replay-share text.
			Click(history, "Frame/List/Detail/Share");
			MessageEntryDialog share = Current<MessageEntryDialog>();
			Assert.Equal(Lang.Tran("replay-share-title", "Share replay"), Label(share, "Frame/Title"));
			Find(share, "Frame/Input").GetComponent<UIInput>().Insert("Look at this");
			Click(share, "Frame/Submit");

			// The sent chat carries the typed text, the KINGDOMS scope and a single
			// ShowReplayAction whose replayId is the defence's battle id.
			ReqSendChat sent = Sent(r => r.sendChat);
			Assert.Equal("Look at this", sent.message);
			Assert.Equal(ChatTO.Scope.KINGDOMS, sent.scope);
			Assert.Equal("battle-1", ((ShowReplayAction)sent.actions.Single()).replayId);
		}

		[Fact]
		public void TheSquadChosenBeforeAPvPBattleIsLaunchedIntoIt()
		{
			// A second player has to exist on the server for the PvP search to find; its Clide is
			// later expected as the battle's defender.
			Player other = server.Players.Create(null);

			BattleSetupTroopSelector selector = OpenSquadSelection();
			ShuttleTroopSlot[] slots = selector.GetComponentsInChildren<ShuttleTroopSlot>();
			// The selector shows three troop slots, the first holding trooper-1, under the squad
			// shuttle's name.
			Assert.Equal(3, slots.Length);
			Assert.Equal("trooper-1", slots[0].TroopTemplate.id);
			Assert.Equal("Squad Shuttle", Label(selector, "Frame/Shuttle/Name"));

			Click(selector, "Frame/Footer/Launch");
			// Launch marks the selector confirmed at once, while the battle scene only arrives
			// after the fade-out has finished.
			Assert.True(selector.Confirmed);
			RunUntil(() => Session.Instance.Scenes.AtBattle() && Transition.State == TranstionState.FadedOut);
			// The search request was a PvP one, and the battle world's defender is the other
			// player.
			Assert.Equal(BattleType.PVP, Sent(r => r.findPlayerToAttack).battleType);
			Assert.Equal(other.Clide, TileWorld.Primary.Setup.Defender.Clide);
		}

		[Fact]
		public void TheResultScreenAfterARetreatShowsEarlierDefencesAndGoesHome()
		{
			// Two defences with distinct ids, so the result screen's recent defences list is
			// expected to hold two rows.
			DefendAgainstARaider("battle-1");
			DefendAgainstARaider("battle-2");
			Click(OpenSquadSelection(), "Frame/Footer/Launch");
			RunUntil(() => Session.Instance.Scenes.AtBattle() && Transition.State == TranstionState.FadedOut);
			// The HUD is cast only after it is known to be a BattleHud, and two frames let it fill
			// before Exit is pressed.
			RunUntil(() => WorldView.Current.HudUi is BattleHud);
			BattleHud hud = (BattleHud)WorldView.Current.HudUi;
			RunFrames(2);

			// Exit and then the tooltip's call-to-action button make the retreat; the test waits
			// until the battle director has reached Finished or a later stage.
			Click(hud, "Exit");
			Click(hud.ExitButton.TooltipAnchor.DisplayedTooltip.CtaButton.gameObject);
			RunUntil(() => TileWorld.Primary.BattleDirector.Stage >= BattleDirectorStage.Finished);
			RunFrames(2);
			PostBattleScreen screen = Current<PostBattleScreen>();
			Assert.Equal(Lang.Tran("battle-rewards-lost", "Rewards"), Label(screen, "Frame/Rewards/Title"));
			// After a retreat the rewards use the lost-battle title and no Restart button is
			// shown.
			Assert.False(Find(screen, "Frame/Restart").activeSelf);
			// Both defences are listed, the newest among them.
			BattleLogItem[] defences = Find(screen, "Frame/RecentDefences/Holder").GetComponentsInChildren<BattleLogItem>();
			Assert.Equal(2, defences.Length);
			// Every listed row names the same attacker, since both seeded defences came from
			// Raider.
			Assert.All(defences, defence => Assert.Equal("Raider", Label(defence, "AttackerName")));

			Click(screen, "Frame/Home");
			RunUntil(() => Session.Instance.Scenes.AtHomeLand());
			// The saved battle is checked only after returning home; its attacker is the player.
			Assert.Equal(Profile.Clide, Sent(r => r.reqSaveBattle).battleResult.attackerClide);
		}

		[Fact]
		public void AMessageTypedInTheGlobalChatIsSentAndShown()
		{
			// The side bar is expected to list exactly one lobby item, the global channel.
			Click(CanvasHud.Instance, "Chat");
			SideBar sideBar = Current<SideBar>();
			SideBarLobbyItem global = sideBar.GetComponentsInChildren<SideBarLobbyItem>().Single();
			Assert.Equal(ChatTO.Scope.GLOBAL, global.Channel.Scope);

			Click(global.gameObject);
			SideBarChannelPage page = sideBar.GetComponentInChildren<SideBarChannelPage>();
			// The channel page's Scope label shows the channel's name.
			Assert.Equal(global.Channel.GetChannelName(), Label(page, "Scope"));
			Find(page, "Chat/Input").GetComponent<UIInput>().Insert("Hello all");
			Click(page, "Chat/Send");

			Assert.Equal("Hello all", Sent(r => r.sendChat).message);
			// The message appears in the page as soon as it is sent; Trim removes any padding
			// around the label text before comparing.
			Assert.Equal("Hello all", page.GetComponentInChildren<ChatMessageItem>().messageLbl.text.Trim());
		}

		[Fact]
		public void TheSenderOfAChatMessageIsVisitedAndLeft()
		{
			// Seeds a message from another player so that its chat item can be clicked.
			Player other = server.Players.Create(null);
			ChatMessageItem message = ChatMessageFrom(other, "Come and see");

			Click(message.gameObject);
			// Clicking the message opens a context overlay under the root UI; Visit starts loading
			// the sender's base.
			Click(RootUI.Instance.GetComponentInChildren<ChatMessageContextOverlay>(), "Visit");
			// Waits until the world is a visit setup with a VisitHud and the fade-out has finished
			// before reading the HUD.
			RunUntil(() => WorldView.Current != null && WorldView.Current.World.Setup is VisitWorldSetup && WorldView.Current.HudUi is VisitHud && Transition.State == TranstionState.FadedOut);
			Assert.Equal(other.Clide, Sent(r => r.visitPlayer).clide);
			VisitHud hud = (VisitHud)WorldView.Current.HudUi;
			RunFrames(2);
			// The HUD names the sender by profile name.
			Assert.Equal(other.State.profile.name, Label(hud, "Name"));

			Click(hud, "Exit");
			// On the visit HUD, Exit alone returns home, with no tooltip to confirm as in the
			// battle and replay HUDs.
			RunUntil(() => Session.Instance.Scenes.AtHomeLand());
		}

		[Fact]
		public void TheSenderOfAChatMessageIsReportedForTheReasonPicked()
		{
			Player other = server.Players.Create(null);
			ChatMessageItem message = ChatMessageFrom(other, "Rude words");

			Click(message.gameObject);
			Click(RootUI.Instance.GetComponentInChildren<ChatMessageContextOverlay>(), "Report");
			ReportDialog report = Current<ReportDialog>();
			// Frame/Reason opens a pick list whose entries are named by their translated text, so
			// the chosen entry's path is built from the translation.
			Click(report, "Frame/Reason");
			Click(report, "Frame/Reason/" + Lang.Tran("report-playerchat", "Offensive Chat"));
			Click(report, "Frame/Submit");

			ReqReportOffence sent = Sent(r => r.reportOffence);
			Assert.Equal(other.Clide, sent.clide);
			// The Offensive Chat entry is sent as CHAT_MESSAGE, along with the sender's Clide.
			Assert.Equal(ReportReason.CHAT_MESSAGE, sent.reason);
		}

		/// <summary>
		/// Another player's message in the global chat, polled as the poller does, and the chat
		/// opened on it.
		/// </summary>
		private ChatMessageItem ChatMessageFrom(Player sender, string text)
		{
			// The notification is queued under the lock on server.Players. The chat id is always
			// chat-1, so each test calls this once.
			lock (server.Players)
			{
				ChatTO chat = new ChatTO { id = "chat-1", scope = ChatTO.Scope.GLOBAL, senderClide = sender.Clide, senderName = sender.State.profile.name, message = text };
				server.Players.Notify(Me, new NotificationTO { type = NotificationType.CHAT, chat = chat });
			}
			// The poll is run directly, and the helper waits for it to finish before opening the
			// chat.
			WolfServiceResult poll = new WolfServiceResult();
			Session.Instance.StartCoroutine(new PollCommand().Execute(poll));
			RunUntil(() => poll.Finished);

			Click(CanvasHud.Instance, "Chat");
			SideBar sideBar = Current<SideBar>();
			// The global channel is chosen by scope, and the message item by its trimmed text,
			// which Single requires to be unique.
			Click(sideBar.GetComponentsInChildren<SideBarLobbyItem>().Single(i => i.Channel.Scope == ChatTO.Scope.GLOBAL).gameObject);
			return sideBar.GetComponentsInChildren<ChatMessageItem>().Single(i => i.messageLbl.text.Trim() == text);
		}

		/// <summary>
		/// The squad screen a PvP search opens first, once it has set up its slots.
		/// </summary>
		private BattleSetupTroopSelector OpenSquadSelection()
		{
			// Starts the PvP search; two frames give the selector dialog time to open.
			FindPlayerToAttackPvPCommand.StartCoroutine();
			RunFrames(2);
			BattleSetupTroopSelector selector = Current<BattleSetupTroopSelector>();
			// The shuttle frame becomes active only once the slots are set up, so it serves as the
			// sign that the screen is ready.
			RunUntil(() => Find(selector, "Frame/Shuttle").activeSelf);
			return selector;
		}

		[Fact]
		public void ATroopThatGainedXPInABattleIsShownAndUpgradedOnTheWayHome()
		{
			// trooper is read before the helper raises it to trooper-2; the test later expects
			// this record's troopId to read trooper-3.
			TroopLevelTO trooper = Profile.Troops.GetTroopLevelByTroopId("trooper-1", true, true);
			PostBattleScreen result = WinWithATrooperOneShortOfItsNextLevel();
			// The XP is read from the saved battle's single troop entry rather than fixed, and
			// both the result row and the XP dialog must show it as "+n".
			int earned = Sent(r => r.reqSaveBattle).battleResult.troopsExperienceEarned.Single().xpEarned;
			TroopXPRewardItem row = Find(result, "Frame/Rewards/Rows").GetComponentsInChildren<TroopXPRewardItem>().Single();
			Assert.Equal("+" + earned, Label(row, "Amount"));
			Assert.Equal(Lang.Tran("troop-trooper-name"), Label(row, "Troop/Name"));

			Click(result, "Frame/Home");
			// Home goes through the XP dialog first, and its XPRecieved label stays empty for a
			// moment after it opens.
			RunUntil(() => RootUI.Instance.GetCurrentDialog() is PostBattleXPDialog);
			PostBattleXPDialog dialog = Current<PostBattleXPDialog>();
			RunUntil(() => Label(dialog, "Frame/XPRecieved") != "");
			Assert.Equal("+" + earned + " Experience Recieved", Label(dialog, "Frame/XPRecieved"));

			RunUntil(() => Session.Instance.Scenes.AtHomeLand());
			// The trooper was one XP short of trooper-3's requirement, so any XP crosses it. The
			// client then sends an upgrade from trooper-2, and the record becomes trooper-3.
			Assert.Equal("trooper-2", Sent(r => r.upgradeTroop).troopIdBefore);
			Assert.Equal("trooper-3", trooper.troopId);

			// The squad takes the new level, which is still on its way back.
			BattleSetupTroopSelector squad = OpenSquadSelection();
			Assert.Equal("trooper-3", squad.GetComponentsInChildren<ShuttleTroopSlot>()[0].TroopTemplate.id);
			// PayToSkip shows while the troop is still returning, and it hides again once the skip
			// has gone through.
			RunUntil(() => Find(squad, "Frame/Footer/PayToSkip").activeSelf);
			Click(squad, "Frame/Footer/PayToSkip");
			RunUntil(() => !Find(squad, "Frame/Footer/PayToSkip").activeSelf);
		}

		[Fact]
		public void AnUpgradeThePlayerCannotAffordWaitsUntilTheXPScreenIsDone()
		{
			PostBattleScreen result = WinWithATrooperOneShortOfItsNextLevel();
			// All gold is spent after the result screen, so the upgrade cannot be paid. The
			// requirement dialog is expected only after the XP dialog and the return home.
			Profile.Resources.Spend(ResourceType.GOLD, Profile.Resources.Get(ResourceType.GOLD));

			Click(result, "Frame/Home");
			RunUntil(() => RootUI.Instance.GetCurrentDialog() is PostBattleXPDialog);
			RunUntil(() => Session.Instance.Scenes.AtHomeLand());
			RunUntil(() => RootUI.Instance.GetCurrentDialog() is RequirementDialog);
		}

		/// <summary>
		/// A PvP battle won by a trooper upgraded before, with XP from earlier battles one short of
		/// its next level (which needs no workshop stage), up to its result screen.
		/// </summary>
		private PostBattleScreen WinWithATrooperOneShortOfItsNextLevel()
		{
			// A defender for the PvP search to find.
			server.Players.Create(null);
			TroopLevelTO trooper = Profile.Troops.GetTroopLevelByTroopId("trooper-1", true, true);
			// The trooper becomes trooper-2 with xp one below trooper-3's xpRequired. For example,
			// if that requirement were 50 the trooper would hold 49, so one XP from the win
			// reaches it.
			trooper.troopId = "trooper-2";
			trooper.xp = Config.Shared.GetTroopById("trooper-3").xpRequired - 1;
			Click(OpenSquadSelection(), "Frame/Footer/Launch");
			RunUntil(() => Session.Instance.Scenes.AtBattle() && Transition.State == TranstionState.FadedOut);
			RunUntil(() => WorldView.Current.HudUi is BattleHud);
			TileWorld battle = TileWorld.Primary;
			// The first offensive troop is deployed through the input provider at a deployable
			// spot near (24, 11). Value throws if no such spot exists.
			TroopTemplate troop = battle.Setup.GetOffensiveTroops()[0];
			Vector2 position = battle.Inputs.GetDeployablePositionNear(24f, 11f, troop).Value;
			battle.InputProvider.AddTroopDeploy(position.x, position.y, troop, 1);
			// Waits for the battle director to reach Finished or later, then two frames let the
			// dialogs open.
			RunUntil(() => battle.BattleDirector.Stage >= BattleDirectorStage.Finished);
			RunFrames(2);
			// The first win asks about notifications over the result screen.
			Click(Current<BasicDialog>().GetComponentsInChildren<ButtonSymbol>().First(b => b.InternalLabels[0].text == Lang.Tran("button-push-later", "Not now")).gameObject);
			// A first win asks to rate the game too, and Not now is kept on the server.
			Click(Current<RateGameDialog>(), "Frame/NotNow");
			// Dismissing the rating prompt sends a dismissal time greater than zero.
			Assert.True(Sent(r => r.updateRateGame).rateGameDismissedTime > 0);
			return Current<PostBattleScreen>();
		}
	}
}
