/*
 * Checks the worlds with their views present. Each test looks up an entity's view through
 * WorldView.Current.FindView, drives the UI by clicking named child paths, and checks the requests
 * the client sent with Sent. Timed work such as building upgrades and troop stages is completed by
 * moving ServerTime's offset forward 61 seconds. The offset is always taken back in finally, so
 * later tests see the real clock. DeployInABattle serves the first two tests: it creates an
 * opponent, launches a PvP battle from the squad screen and returns the first troop whose view
 * exists.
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
	/// The worlds as they are shown: each entity's model with its view components, a battle's health
	/// bars, the overlays over the village's buildings, and the actions that a chat message carries.
	/// </summary>
	[Collection("game")]
	public class WorldViewTests : ScreenTestBase
	{
		[Fact]
		public void TheVillagesBuildingsAndADeployedTroopWearTheirModels()
		{
			EntityView castle = View(Building(TileWorld.Primary, "castle-1"));
			Assert.NotNull(castle.FindViewComponent<CastleViewComponent>());
			Assert.NotNull(castle.FindViewComponent<StorageViewComponent>());
			// A non-null ActiveSubView shows that the castle's building view has picked a model to
			// show.
			Assert.NotNull(castle.FindViewComponent<BuildingViewComponent>().ActiveSubView);
			Assert.NotNull(View(Building(TileWorld.Primary, "goldmine-1")).FindViewComponent<StorageViewComponent>());

			TileEntity troop = DeployInABattle();
			TroopViewComponent troopView = View(troop).FindViewComponent<TroopViewComponent>();
			// A freshly deployed troop shows its "Main" sub view.
			Assert.Equal("Main", troopView.activeSubView.name);
			Assert.NotNull(View(troop).FindViewComponent<AttachmentViewComponent>());
		}

		[Fact]
		public void ABuildingHitInABattleShowsItsHealthBar()
		{
			DeployInABattle();
			TileEntity mine = Building(TileWorld.Primary, "goldmine-1");
			// The wait lasts until the troop has damaged the mine, so its health bar has something
			// to show.
			RunUntil(() => mine.Status.HealthRatio < 1f);

			// The mine's mana has a bar of its own.
			HealthBar bar = View(mine).ModelGameObject.GetComponentsInChildren<HealthBar>().Single(b => b.Fill.spriteName == b.EnemySprite);
			// The fill must match the health ratio to 3 decimal places.
			Assert.Equal(mine.Status.HealthRatio, bar.Fill.fillAmount, 3);
		}

		[Fact]
		public void AnUpgradingBuildingShowsItsWorkUntilItIsDone()
		{
			EntityBuilding castle = Building(TileWorld.Primary, "castle-1").Building;
			Tap(castle.Entity);
			CanvasCtxCastle panel = CanvasHud.Instance.GetComponentInChildren<CanvasCtxCastle>();

			// The first click starts the upgrade, and an under-construction overlay is expected to
			// track the castle.
			Click(panel, "Upgrade/Button");
			UnderconstructionOverlay overlay = WorldView.Current.OverlayUi.GetComponentsInChildren<UnderconstructionOverlay>(true).Single();
			Assert.Same(castle.Entity, overlay.TrackingEntity);
			Assert.True(Find(overlay, "InProgress").activeSelf);
			// The overlay's label shows the remaining time as a friendly time span with an empty
			// fallback.
			Assert.Equal(DateUtils.CreateFriendlyTimeSpanString(castle.GetTimeRemainingToFinish(), string.Empty), overlay.TimeLabel.text);

			// A second click on the same button is expected to end the work. The wait uses Unity's
			// overloaded bool, which becomes false once the overlay is destroyed.
			Click(panel, "Upgrade/Button");
			RunUntil(() => !overlay);
		}

		[Fact]
		public void AnUpgradeWhoseTimeHasRunIsFinishedOnceByItsOverlay()
		{
			EntityBuilding castle = Building(TileWorld.Primary, "castle-1").Building;
			Tap(castle.Entity);
			Click(CanvasHud.Instance.GetComponentInChildren<CanvasCtxCastle>(), "Upgrade/Button");
			// The wait lasts until the upgrade request has gone out, so the clock is not moved
			// before the upgrade is recorded.
			Sent(r => r.upgradeBuilding);

			// 61,000 ms, one second over a minute, is added to the server clock offset, and
			// finally removes it again.
			long minute = 61 * 1000L;
			ServerTime.Instance.serverTimeMsOffset += minute;
			try
			{
				Assert.Equal("castle-2", Sent(r => r.finishBuilding).upgradeTargetTemplateId);
				RunUntil(() => RootUI.Instance.GetCurrentDialog() is UpgradedCastleDialog);
				// The extra frames give a repeated finish the chance to open a second dialog, and
				// Single rules that out.
				RunFrames(10);
				Assert.Single(RootUI.Instance.GetComponentsInChildren<UpgradedCastleDialog>(true));
			}
			finally
			{
				ServerTime.Instance.serverTimeMsOffset -= minute;
			}
		}

		[Fact]
		public void TheWorkshopsOverlayCountsDownATroopStageAndFinishesItOnceReady()
		{
			TileEntity workshop = Building(TileWorld.Primary, "workshop-1");
			// Starts a troop stage for trooper-1 in the workshop.
			StartUpgradeTroopStageCommand.CreateAndEnqueue(Config.Shared.GetTroopById("trooper-1"), 0);
			Sent(r => r.upgradeTroopStage);
			ProgressOverlay overlay = WorldView.Current.OverlayUi.GetComponentsInChildren<ProgressOverlay>(true).Single(o => o.TrackingEntity == workshop);
			// Before the clock moves, the overlay shows the in-progress holder with an "Upgrading:
			// " countdown.
			Assert.True(Find(overlay, "Holder/InProgress").activeSelf);
			Assert.StartsWith("Upgrading: ", Label(overlay, "Holder/InProgress/Countdown"));

			long minute = 61 * 1000L;
			ServerTime.Instance.serverTimeMsOffset += minute;
			try
			{
				// After the offset moves, the overlay switches to its Ready holder, and clicking
				// it sends the finish request for trooper-2.
				RunUntil(() => Find(overlay, "Holder/Ready").activeSelf);
				Click(overlay, "Holder/Ready");
				Assert.Equal("trooper-2", Sent(r => r.finishTroopStage).troopIdAfter);
				RunUntil(() => RootUI.Instance.GetCurrentDialog() is UpgradedTroopDialog);
			}
			finally
			{
				ServerTime.Instance.serverTimeMsOffset -= minute;
			}
		}

		[Fact]
		public void ACampaignLevelsTrapStaysHiddenUntilATroopComesNearAndItFires()
		{
			PlayerCampaignNode node = Profile.Campaign.FindGroup(Config.Shared.GetCampaignGroupById("outskirts"), true).GetCurrentNode();
			StartCampaignCommand.StartCoroutine(node);
			RunUntil(() => TileWorld.Primary.Setup is CampaignWorldSetup && WorldView.IsReady() && WorldView.Current.World == TileWorld.Primary);
			TileWorld battle = TileWorld.Primary;
			// Two frames pass so the campaign world's views exist before the trap's sub view is
			// read.
			RunFrames(2);
			GameObject trap = View(Building(battle, "trap-1")).FindViewComponent<BuildingViewComponent>().ActiveSubView.gameObject;
			// The trap's model starts out inactive and becomes active only once the deployed troop
			// comes close.
			Assert.False(trap.activeSelf);

			TroopTemplate troop = battle.Setup.GetOffensiveTroops()[0];
			// Value throws if no deployable spot is found near (28, 15).
			Vector2 position = battle.Inputs.GetDeployablePositionNear(28f, 15f, troop).Value;
			battle.InputProvider.AddTroopDeploy(position.x, position.y, troop, 1);
			RunUntil(() => trap.activeSelf);
		}

		[Fact]
		public void AChatMessagesReplayActionStartsTheReplay()
		{
			Player raider = server.Players.Create(null);
			// The saved battle names the raider as attacker and this profile as defender, so it
			// can be replayed from the chat message.
			BattleResultTO battle = new BattleResultTO
			{
				battleId = "battle-1",
				type = BattleType.PVP,
				attackerClide = raider.Clide,
				defenderClide = Profile.Clide,
				replay = new BattleReplayTO { configVersion = Config.WorldConfig.battleConfigVersion, engineVersion = 16 }
			};
			ChatTO chat = new ChatTO
			{
				scope = ChatTO.Scope.GLOBAL,
				senderClide = raider.Clide,
				senderName = "Raider",
				message = "Watch this",
				actions = new BaseAction[] { new ShowReplayAction { replayId = "battle-1", attackerClide = raider.Clide, battleType = BattleType.PVP } }
			};
			// The save and the chat notification are made under the server.Players lock.
			lock (server.Players)
			{
				server.Battles.Save(battle, Me.State);
				server.Players.Notify(Me, new NotificationTO { type = NotificationType.CHAT, chat = chat });
			}
			// A poll brings the queued chat notification to the client before the chat is opened.
			WolfServiceResult poll = new WolfServiceResult();
			Session.Instance.StartCoroutine(new PollCommand().Execute(poll));
			RunUntil(() => poll.Finished);

			Click(CanvasHud.Instance, "Chat");
			SideBar sideBar = Current<SideBar>();
			// The chat opens on a lobby list, and its one item has to be clicked to reach the
			// messages.
			Click(sideBar.GetComponentsInChildren<SideBarLobbyItem>().Single().gameObject);
			// The message text is trimmed before comparing, because the label may carry extra
			// whitespace.
			ChatMessageItem message = sideBar.GetComponentsInChildren<ChatMessageItem>().Single(m => m.messageLbl.text.Trim() == "Watch this");
			// The call-to-action label is the translation of "chat-showreplay", with "Show Replay"
			// as its fallback.
			Assert.Equal(Lang.Tran("chat-showreplay", "Show Replay"), Label(message, "Cta/Label"));
			Click(message, "Cta");

			// Clicking the action sends a replay request for the saved battle's id, and the replay
			// world follows.
			Assert.Equal("battle-1", Sent(r => r.replay).replayId);
			RunUntil(() => WorldView.Current != null && WorldView.Current.World.Setup is ReplayWorldSetup);
		}

		/// <summary>
		/// Starts a PvP battle from its squad screen and lands the squad's first troop by the
		/// opponent's mine.
		/// </summary>
		private TileEntity DeployInABattle()
		{
			// Creates a player, so the opponent search has someone to find.
			server.Players.Create(null);
			FindPlayerToAttackPvPCommand.StartCoroutine();
			// Two frames let the squad screen open before Current looks it up.
			RunFrames(2);
			BattleSetupTroopSelector selector = Current<BattleSetupTroopSelector>();
			// Launch is clicked only once the shuttle frame is active.
			RunUntil(() => Find(selector, "Frame/Shuttle").activeSelf);
			Click(selector, "Frame/Footer/Launch");
			// Troops are added only after the scene has reached the battle and the fade-out has
			// finished.
			RunUntil(() => Session.Instance.Scenes.AtBattle() && Transition.State == TranstionState.FadedOut);
			TileWorld battle = TileWorld.Primary;
			TroopTemplate troop = battle.Setup.GetOffensiveTroops()[0];
			Vector2 position = battle.Inputs.GetDeployablePositionNear(24f, 11f, troop).Value;
			battle.InputProvider.AddTroopDeploy(position.x, position.y, troop, 1);
			TileEntity deployed = null;
			// The lambda assigns deployed as it searches, so the troop entity whose view first
			// appears is the one returned.
			RunUntil(() => (deployed = battle.Entities.Entities.FirstOrDefault(e => e.TemplateAsTroop != null && View(e) != null)) != null);
			return deployed;
		}

		private static EntityView View(TileEntity entity)
		{
			return WorldView.Current.FindView(entity);
		}

		private static TileEntity Building(TileWorld world, string id)
		{
			return world.Entities.Entities.Single(e => e.TemplateAsBuilding != null && e.Template.id == id);
		}
	}
}
