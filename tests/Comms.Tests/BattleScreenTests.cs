/*
 * Drives the game's screens the way a player does: clicks on named HUD children, touches on the
 * ground, and presses and drags through UICamera. It then checks both what the screens show and
 * the requests the game server received. Most tests enter a PvP battle through StartPvPBattle,
 * which opens the Battle menu, attacks the first zone, waits for the squad screen's shuttle and
 * launches, then waits for the faded-out transition and the battle HUD. PressTheUnselectedTroop
 * and UnderFinger set up drags. SquadScreenAfterABattle plays a short battle, goes home, and
 * reopens the squad screen while troops are returning. Pointer state set on UICamera.hoveredObject
 * and Input is reset by the tests themselves, so it does not carry into later frames.
 */
using System.Linq;
using comms;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using UnityEngine;
using Xunit;

namespace Comms.Tests
{
	/// <summary>
	/// Battles reached from the home world's Battle button and played from the battle HUD: a zone
	/// of the battle menu, a campaign node, deploying a troop and casting its technique, the camera
	/// recorded in the saved battle and followed by its replay, and the screens around a battle.
	/// </summary>
	[Collection("game")]
	public class BattleScreenTests : ScreenTestBase
	{
		[Fact]
		public void AZoneOfTheBattleMenuIsAttackedForItsStoneCost()
		{
			// A player must exist on the server to be found as the opponent.
			server.Players.Create(null);
			int stones = Profile.Resources.Get(ResourceType.STONES);

			Click(CanvasHud.Instance, "Battle");
			BattleSelectDialog menu = Current<BattleSelectDialog>();
			// Index 1 is the second zone in the menu. Its cost label reads 2 stones, and the paid
			// battle then spends exactly those 2.
			BattleZoneItem warlands = menu.GetComponentsInChildren<BattleZoneItem>()[1];
			Assert.Equal("Warlands", warlands.NameLabel.text);
			// Launching is only possible once the shuttle is shown, so the test waits for it
			// before clicking.
			Assert.Equal("2", Label(warlands, "Cost/Amount"));
			Click(warlands, "Attack");
			BattleSetupTroopSelector selector = Current<BattleSetupTroopSelector>();
			RunUntil(() => Find(selector, "Frame/Shuttle").activeSelf);
			Click(selector, "Frame/Footer/Launch");

			// Both the zone id asked for and the stones spent are read from the requests the
			// server received, and the local stone count is checked as well.
			RunUntil(() => Session.Instance.Scenes.AtBattle() && Transition.State == TranstionState.FadedOut);
			Assert.Equal("warlands", Sent(r => r.findPlayerToAttack).battleZoneId);
			Assert.Equal(2, Sent(r => r.payForBattle).spendResource.Single().amount);
			Assert.Equal(stones - 2, Profile.Resources.Get(ResourceType.STONES));
		}

		[Fact]
		public void APlayerOutOfStonesIsOfferedTheFreeTopUpWhenAttackingAZone()
		{
			server.Players.Create(null);
			// Spending the whole current amount leaves the player at 0 stones, which brings up the
			// top-up offer instead of a battle.
			Profile.Resources.Spend(ResourceType.STONES, Profile.Resources.Get(ResourceType.STONES));

			Click(CanvasHud.Instance, "Battle");
			Click(Current<BattleSelectDialog>().GetComponentInChildren<BattleZoneItem>(), "Attack");
			BattleSetupTroopSelector selector = Current<BattleSetupTroopSelector>();
			RunUntil(() => Find(selector, "Frame/Shuttle").activeSelf);
			Click(selector, "Frame/Footer/Launch");
			// A free refill is still available, so the offer shows the last-free text and the free
			// button, and hides the paid one.
			RequirementDialog offer = Current<RequirementDialog>();
			Assert.Equal(Lang.Tran("battlestonesreqs-status-lastfree", "This is your LAST FREE REFILL, go forth and destroy your enemies!"), offer.DescLabel.text);
			// The free button's label quotes the stone cap as it stands now.
			Assert.Equal("Refill " + Profile.Resources.GetCap(ResourceType.STONES, true) + " stones", Label(offer, "Frame/FreeTopup/Label"));
			Assert.False(Find(offer, "Frame/PaidTopup").activeSelf);

			Click(offer, "Frame/FreeTopup");
			// The free top-up adds 10 stones and uses up the free top-ups, leaving 0. The first
			// zone then costs 1, so 10 - 1 = 9 stones remain.
			Assert.Equal(10, Sent(r => r.freeTopup).amount);
			Assert.Equal(0, Profile.profileExtraTo.freeBattleStoneTopups);
			RunUntil(() => Session.Instance.Scenes.AtBattle());
			Assert.Equal(1, Sent(r => r.payForBattle).spendResource.Single().amount);
			Assert.Equal(9, Profile.Resources.Get(ResourceType.STONES));
		}

		[Fact]
		public void ThePointsEventsZoneOfTheBattleMenuStartsAnEventBattleEndingInTheEventResult()
		{
			server.Players.Create(null);
			Click(CanvasHud.Instance, "Battle");
			// Index 2 is the third zone, the event raid. The search request must carry both the
			// points-event battle type and the zone's id.
			BattleZoneItem zone = Current<BattleSelectDialog>().GetComponentsInChildren<BattleZoneItem>()[2];
			Assert.Equal("Event Raid", zone.NameLabel.text);
			Click(zone, "Attack");
			BattleSetupTroopSelector selector = Current<BattleSetupTroopSelector>();
			RunUntil(() => Find(selector, "Frame/Shuttle").activeSelf);
			Click(selector, "Frame/Footer/Launch");
			RunUntil(() => Session.Instance.Scenes.AtBattle() && Transition.State == TranstionState.FadedOut && WorldView.Current.HudUi is BattleHud);
			// Two more frames let the HUD finish setting itself up before it is read or clicked.
			RunFrames(2);
			Assert.Equal(BattleType.POINTS_EVENT, Sent(r => r.findPlayerToAttack).battleType);
			Assert.Equal("event-raid", Sent(r => r.findPlayerToAttack).battleZoneId);

			BattleHud hud = (BattleHud)WorldView.Current.HudUi;
			Click(hud, "Exit");
			// Exit first shows a tooltip. Its call-to-action button is what actually leaves the
			// battle.
			Click(hud.ExitButton.TooltipAnchor.DisplayedTooltip.CtaButton.gameObject);
			RunUntil(() => RootUI.Instance.GetCurrentDialog() is PostEventBattleScreen);
			PostEventBattleScreen result = Current<PostEventBattleScreen>();
			Assert.Equal(BattleType.POINTS_EVENT, Sent(r => r.reqSaveBattle).battleResult.type);
			RunUntil(() => Find(result, "Frame/Pages/Points").activeSelf);
			// Leaving without deploying saves the battle as a points-event battle and shows +0
			// points. The event name is read one frame later than the amount.
			Assert.Equal("+0", Label(result, "Frame/Pages/Points/Amount"));
			RunFrames(1);
			Assert.Equal(Lang.Tran("points-event-1-name"), Label(result, "Frame/Pages/Points/Event/Name"));
			Click(result, "Frame/Home");
			RunUntil(() => Session.Instance.Scenes.AtHomeLand());
		}

		[Fact]
		public void APointsEventBattleWonEarnsThePointsItsHudOffers()
		{
			server.Players.Create(null);
			// The squad's trooper-1 level entry is pointed at trooper-3, so this battle is fought
			// with trooper-3.
			Profile.Troops.GetTroopLevelByTroopId("trooper-1", true, true).troopId = "trooper-3";
			Click(CanvasHud.Instance, "Battle");
			Click(Current<BattleSelectDialog>().GetComponentsInChildren<BattleZoneItem>()[2], "Attack");
			BattleSetupTroopSelector selector = Current<BattleSetupTroopSelector>();
			RunUntil(() => Find(selector, "Frame/Shuttle").activeSelf);
			Click(selector, "Frame/Footer/Launch");
			RunUntil(() => Session.Instance.Scenes.AtBattle() && Transition.State == TranstionState.FadedOut && WorldView.Current.HudUi is BattleHud);
			RunFrames(2);
			// The HUD offers 50 points. Once a troop is deployed, both the saved result and the
			// profile show those same 50.
			Assert.Equal("50", Label(WorldView.Current.HudUi, "EventPoints/Amount"));

			Touch(24f, 11f);
			Assert.Equal(50, Sent(r => r.reqSaveBattle).battleResult.deltaEventPoints);
			Assert.Equal(50, Profile.EventPoints.eventPoints);
		}

		[Fact]
		public void ACampaignNodeOfTheBattleMenuStartsItsBattle()
		{
			Click(CanvasHud.Instance, "Battle");
			BattleSelectDialog menu = Current<BattleSelectDialog>();
			Click(menu, "Frame/Tabs/Campaign");
			// The first node under the campaign tab is the outskirts-1 node. Clicking it must
			// start a battle that uses the campaign setup.
			PortraitPanelSymbol node = Find(menu, "Frame/Pages/Campaign/Nodes").GetComponentInChildren<PortraitPanelSymbol>();
			Assert.Equal(Lang.Tran("campaign-outskirts-1-name"), node.Title);

			Click(node.gameObject);
			RunUntil(() => Session.Instance.Scenes.AtBattle() && TileWorld.Primary.Setup is CampaignWorldSetup);
			Assert.Equal("outskirts-1", Sent(r => r.startCampaignBattle).campaignNodeId);
		}

		[Fact]
		public void ACampaignNodeIsNotStartedByAPlayerWhoRefusesItsStoneCost()
		{
			// With no stones, clicking the node opens the stone requirement dialog instead of
			// starting the battle.
			Profile.Resources.Spend(ResourceType.STONES, Profile.Resources.Get(ResourceType.STONES));
			Click(CanvasHud.Instance, "Battle");
			BattleSelectDialog menu = Current<BattleSelectDialog>();
			Click(menu, "Frame/Tabs/Campaign");
			Click(Find(menu, "Frame/Pages/Campaign/Nodes").GetComponentInChildren<PortraitPanelSymbol>().gameObject);

			// Closing the dialog without paying, then waiting five frames, must leave the player
			// at home. The server must never receive a start request.
			Click(Current<RequirementDialog>(), "Frame/Close");
			RunFrames(5);
			Assert.True(Session.Instance.Scenes.AtHomeLand());
			Assert.DoesNotContain(Me.Received, r => r.startCampaignBattle != null);
		}

		[Fact]
		public void ATroopOfTheBattleHudIsDeployedWhereThePlayerTouchesTheGround()
		{
			BattleHud hud = StartPvPBattle();
			// The squad holds one troop, and its button starts out selected, so a touch on the
			// ground deploys it.
			DeployTroopButton trooper = hud.GetComponentsInChildren<DeployTroopButton>().Single();
			Assert.Equal(Lang.Tran("troop-trooper-name"), Label(trooper, "Name"));
			// A button that is already selected takes no press, which is why the drag tests add a
			// second troop.
			Assert.True(trooper.Selected);

			Touch(24f, 11f);
			TileEntity deployed = TileWorld.Primary.Entities.Entities.Single(e => e.Template == trooper.TroopTemplate);
			// The troop's centre must end up within 2 tiles of the touched point, and its button
			// is then marked as spent.
			Assert.True((new Vector2(24f, 11f) - new Vector2(deployed.CenterPosition.x, deployed.CenterPosition.y)).magnitude < 2f);
			Assert.True(trooper.HaveSpent);
		}

		[Fact]
		public void ATroopDraggedOutOfTheBattleHudShowsItsRingUnderThePointerAndIsDeployedWhereItIsLetGo()
		{
			// A second troop in the squad, since the selected troop's button takes no press.
			Profile.Troops.SetNewTroops(new[] { Config.Shared.GetTroopById("sniper-1") }, false, TroopsIncrementReason.faction_reinstate);
			BattleHud hud = StartPvPBattle();
			DeployTroopButton dragged = PressTheUnselectedTroop(hud);
			// Clearing the hovered object makes the pointer count as over the world rather than
			// the HUD while it drags.
			UICamera.hoveredObject = null;
			DeployTroopRadiusView ring = WorldView.Current.GetComponentInChildren<DeployTroopRadiusView>();
			foreach (Vector2 point in new[] { new Vector2(24f, 11f), new Vector2(20f, 11f) })
			{
				// The pointer is placed below each target point by UnderFinger. The ring must then
				// show within 2 tiles of the point itself, which checks the above-the-finger
				// offset.
				Input.SetMouse(UnderFinger(point.x, point.y), true);
				RunFrames(1);
				// The ring's view position is turned back into model coordinates so it can be
				// compared with the tile point.
				Vector3 shown = TileViewUtils.ViewToModel(ring.transform.position);
				Assert.True((point - new Vector2(shown.x, shown.y)).magnitude < 2f, "the ring is at " + shown);
			}

			Input.SetMouse(UnderFinger(20f, 11f), false);
			// The release is sent to the dragged button after the pointer is set to up over 20,11.
			// That is where the troop must be deployed.
			UICamera.Notify(dragged.gameObject, "OnPress", false);
			RunFrames(2);
			// Unity's == treats a destroyed object as null, so this shows the ring was removed
			// when the drag ended.
			Assert.True(ring == null);
			TileEntity deployed = null;
			// The deploy can take a few frames, so the entity is captured inside the wait.
			RunUntil(() => (deployed = TileWorld.Primary.Entities.Entities.FirstOrDefault(e => e.Template == dragged.TroopTemplate)) != null);
			Assert.True((new Vector2(20f, 11f) - new Vector2(deployed.CenterPosition.x, deployed.CenterPosition.y)).magnitude < 2f);
			Assert.True(dragged.HaveSpent);
		}

		[Fact]
		public void ATroopDraggedOutOfTheBattleHudAndLetGoOverTheExitButtonIsNotDeployed()
		{
			Profile.Troops.SetNewTroops(new[] { Config.Shared.GetTroopById("sniper-1") }, false, TroopsIncrementReason.faction_reinstate);
			BattleHud hud = StartPvPBattle();
			DeployTroopButton dragged = PressTheUnselectedTroop(hud);
			// Marking the Exit button as hovered makes the release count as over the HUD. The
			// hovered object is cleared right after the notify so later frames don't see it.
			UICamera.hoveredObject = Find(hud, "Exit");
			Input.SetMouse(UnderFinger(20f, 11f), false);
			UICamera.Notify(dragged.gameObject, "OnPress", false);
			UICamera.hoveredObject = null;
			RunFrames(2);
			Assert.False(dragged.HaveSpent);
			// The troop is not spent, and no entity of its template exists.
			Assert.DoesNotContain(TileWorld.Primary.Entities.Entities, e => e.Template == dragged.TroopTemplate);
		}

		[Fact]
		public void ATroopsTooltipOpenedByAPressClosesWhenThePressEnds()
		{
			BattleHud hud = StartPvPBattle();
			DeployTroopButton trooper = hud.GetComponentsInChildren<DeployTroopButton>().Single();
			GameObject info = Find(trooper, "Info");
			UICamera.hoveredObject = info;
			// The press has to be seen as held for one frame before the button is notified, the
			// same way PressTheUnselectedTroop does it.
			Input.SetMouse(Vector3.zero, true);
			RunFrames(1);
			UICamera.Notify(info, "OnPress", true);
			Assert.True(Find(trooper, "Tooltip").activeSelf);

			// The release reaches the button after the frame's own check for it.
			Input.SetMouse(Vector3.zero, false);
			RunFrames(1);
			UICamera.Notify(info, "OnPress", false);
			UICamera.hoveredObject = null;
			RunFrames(2);
			Assert.False(Find(trooper, "Tooltip").activeSelf);
		}

		[Fact]
		public void ADeployedTroopsTechniqueIsCastOnTheBuildingThePlayerTapsForItsMana()
		{
			BattleHud hud = StartPvPBattle();
			Touch(24f, 11f);
			RunUntil(() => TileWorld.Primary.BattleDirector.Stage == BattleDirectorStage.BATTLING);
			DeployTechniqueButton charge = null;
			// The search waits for a technique button that belongs to a deployed troop and can be
			// used right now.
			RunUntil(() => (charge = hud.GetComponentsInChildren<DeployTechniqueButton>().FirstOrDefault(b => b.TroopEntity != null && b.CanDoAbility(null))) != null);
			RunFrames(2);
			Assert.Equal("trooper-charge", charge.Technique.id);
			Assert.Equal("4", Label(charge, "Mana"));
			TileEntity trooper = charge.TroopEntity;
			// The target is the defensive entity closest to the troop that can be targeted, chosen
			// by squared distance.
			TileEntity building = TileWorld.Primary.Entities.Entities.Where(e => e.Owner == TileWorld.Primary.DefensiveOwner && e.Targetable).OrderBy(e => (e.CenterPosition - trooper.CenterPosition).sqrMagnitude).First();
			int mana = TileWorld.Primary.AttackerState.Mana;

			Click(charge.gameObject);
			Tap(building);
			// Once the technique has run one time, mana has dropped by the 4 shown on the button.
			RunUntil(() => trooper.Technique.NumTimesTechniqueDone == 1);
			Assert.Equal(mana - 4, TileWorld.Primary.AttackerState.Mana);
		}

		[Fact]
		public void ABoostPickedInTheSelectorBeforeTheBattleIsCastWhereThePlayerTouchesAndSpent()
		{
			BattleHud hud = StartPvPBattle();
			// The boost picked before this battle is the strike one. Picking frost in the selector
			// closes the selector and renames the HUD button.
			Assert.Equal(Lang.Tran("boost-strike-name"), Label(hud, "Deployer/Boost/Button/Name"));
			Click(hud, "Deployer/Boost/Button");
			BoostSelectorDialog selector = Current<BoostSelectorDialog>();
			PortraitPanelSymbol frost = selector.GetComponentsInChildren<PortraitPanelSymbol>().Single(b => b.Title == Lang.Tran("boost-frost-name"));
			Click(frost.gameObject);
			Assert.True(selector.IsClosed);
			Assert.Equal(Lang.Tran("boost-frost-name"), Label(hud, "Deployer/Boost/Button/Name"));

			Touch(24f, 11f);
			RunUntil(() => TileWorld.Primary.BattleDirector.Stage == BattleDirectorStage.BATTLING);
			Click(hud, "Deployer/Boost/Button");
			// The boost is cast only after the battle is under way, by touching 20,16 once the
			// button is armed.
			Touch(20f, 16f);
			RunUntil(() => TileWorld.Primary.AttackerState.GetBoostUsed() != null);
			Assert.Equal("boost-frost", TileWorld.Primary.AttackerState.GetBoostUsed().id);

			Click(hud, "Exit");
			Click(hud.ExitButton.TooltipAnchor.DisplayedTooltip.CtaButton.gameObject);
			RunUntil(() => RootUI.Instance.GetCurrentDialog() is PostBattleScreen);
			// The cast is recorded in the saved replay as a boost deploy input that names the
			// frost boost.
			PlayerInputTO cast = Sent(r => r.reqSaveBattle).battleResult.replay.inputs.Single(i => i.type == PlayerInputTO.Type.DEPLOY_BATTLE_BOOST);
			Assert.Equal("boost-frost", cast.deployBoost.boostId);
			// Only the strike boost is still owned afterwards, so the frost boost was spent.
			Assert.Equal("boost-strike", Profile.Boosts.GetOwnedBoosts().Single().boost_id);
		}

		[Fact]
		public void TheCameraIsRecordedInTheSavedBattleAndFollowedByItsReplay()
		{
			BattleHud hud = StartPvPBattle();
			// The camera is panned before the troop is deployed. That pan is the first camera
			// input recorded, at 20,18.
			WorldView.Current.Camera.HardPanToPosition(20f, 18f, 0f, null);
			RunFrames(1);
			Touch(24f, 11f);
			RunUntil(() => TileWorld.Primary.BattleDirector.Stage == BattleDirectorStage.BATTLING);
			TileWorld battle = TileWorld.Primary;
			// A second pan 12 ticks into the battle, held for 2 more ticks, gives the replay a
			// later camera position it must reach.
			uint panned = battle.TickNumber + 12;
			RunUntil(() => battle.TickNumber > panned);
			WorldView.Current.Camera.HardPanToPosition(8f, 30f, 0f, null);
			RunUntil(() => battle.TickNumber > panned + 2);

			Click(hud, "Exit");
			Click(hud.ExitButton.TooltipAnchor.DisplayedTooltip.CtaButton.gameObject);
			RunUntil(() => RootUI.Instance.GetCurrentDialog() is PostBattleScreen);
			// Only the first camera-tracking input is checked here. The later pan is checked by
			// where the replay camera ends up.
			PlayerInputTO camera = Sent(r => r.reqSaveBattle).battleResult.replay.inputs.First(i => i.type == PlayerInputTO.Type.TRACK_CAMERA);
			Assert.Equal(20f, camera.camera.x);
			Assert.Equal(18f, camera.camera.y);

			Click(Current<PostBattleScreen>(), "Frame/Replay");
			RunUntil(() => WorldView.Current != null && WorldView.Current.HudUi is ReplayHud);
			// The replay camera must arrive within 0.1 of the later pan at 8,30.
			RunUntil(() => (WorldView.Current.Camera.GetCurrentPan() - new Vector2(8f, 30f)).magnitude < 0.1f);
			ReplayHud replay = (ReplayHud)WorldView.Current.HudUi;
			Click(replay, "Exit");
			Click(replay.ExitButton.TooltipAnchor.DisplayedTooltip.CtaButton.gameObject);
			// Leaving the replay returns to the same battle world and its post-battle screen.
			Assert.Same(battle, TileWorld.Primary);
			Current<PostBattleScreen>();
		}

		[Fact]
		public void TheSquadsTroopsReturnAfterABattleAndTheSquadScreenPaysToSkipIt()
		{
			BattleSetupTroopSelector selector = SquadScreenAfterABattle();
			int gold = Profile.Resources.Get(ResourceType.GOLD);
			// Skipping the return costs the gold the request names. The button hides once the
			// troop is back.
			Click(selector, "Frame/Footer/PayToSkip");

			ReqPayToSkipTroopReturnTime skipped = Sent(r => r.payToSkipTroopReturnTime);
			Assert.Equal("trooper-1", skipped.troopId);
			Assert.Equal(gold - skipped.cost.amount, Profile.Resources.Get(ResourceType.GOLD));
			// The PayToSkip button being hidden again shows the return was skipped.
			RunUntil(() => !Find(selector, "Frame/Footer/PayToSkip").activeSelf);
		}

		[Fact]
		public void ATroopTappedOnTheSquadScreenWhileItReturnsOffersToPayToSkipItsReturn()
		{
			SquadScreenAfterABattle();
			// Tapping the first troop slot opens the troop picker. Picking the returning trooper-1
			// there opens the skip dialog.
			Click(DialogBackgroundSceneView<TroopSelectView>.Instance.TroopContainers[0].gameObject);
			Click(Current<TroopSelectorDialog>().GetComponentsInChildren<TroopSelectorGridItem>().Single(i => i.Troop.id == "trooper-1").gameObject);
			Click(Current<SkipTroopReturnTimeDialog>(), "Frame/Skip");
			ReqPayToSkipTroopReturnTime skipped = Sent(r => r.payToSkipTroopReturnTime);
			Assert.Equal("trooper-1", skipped.troopId);
			// The time skipped is given in milliseconds and must lie between 60 and 300 seconds.
			Assert.InRange(skipped.timeSkipped, 60 * 1000L, 300 * 1000L);
		}

		[Fact]
		public void ABattleLeftByARestartGoesOnAfterTheResumeDialog()
		{
			StartPvPBattle();
			Touch(24f, 11f);
			RunUntil(() => TileWorld.Primary.BattleDirector.Stage == BattleDirectorStage.BATTLING);
			// The battle stands still while its start and inputs go out, so it is not over first.
			Time.timeScale = 0f;
			// Both the ongoing-battle input and its start have to reach the server before the
			// restart, or there is nothing to resume.
			Sent(r => r.recordOngoingBattleInput);
			Sent(r => r.recordOngoingBattleStart);
			Time.timeScale = 1f;

			// After the restart the battle comes back paused under the resume dialog. Continue
			// unpauses it as a restored battle that still has the troop that was deployed.
			App.Instance.Restart();
			RunUntil(() => RootUI.Exists && RootUI.Instance.GetCurrentDialog() is ResumeBattleDialog);
			Assert.True(TileWorld.Primary.Paused);
			Click(Current<ResumeBattleDialog>(), "Frame/Continue");
			RunUntil(() => !TileWorld.Primary.Paused);
			Assert.True(((PVPWorldSetup)TileWorld.Primary.Setup).IsRestoredBattle);
			Assert.True(TileWorld.Primary.BattleDirector.HasDeployedTroops());
		}

		/// <summary>
		/// The squad screen of the battle menu's first zone, opened at home after a battle whose
		/// troops are returning.
		/// </summary>
		private BattleSetupTroopSelector SquadScreenAfterABattle()
		{
			// A troop is deployed so the squad has troops returning after the battle. The battle
			// is then exited and the player sent home.
			BattleHud hud = StartPvPBattle();
			Touch(24f, 11f);
			RunUntil(() => TileWorld.Primary.BattleDirector.Stage == BattleDirectorStage.BATTLING);
			Click(hud, "Exit");
			Click(hud.ExitButton.TooltipAnchor.DisplayedTooltip.CtaButton.gameObject);
			RunUntil(() => RootUI.Instance.GetCurrentDialog() is PostBattleScreen);
			Click(Current<PostBattleScreen>(), "Frame/Home");
			RunUntil(() => Session.Instance.Scenes.AtHomeLand() && Transition.State == TranstionState.FadedOut);

			Click(CanvasHud.Instance, "Battle");
			Click(Current<BattleSelectDialog>().GetComponentInChildren<BattleZoneItem>(), "Attack");
			BattleSetupTroopSelector selector = Current<BattleSetupTroopSelector>();
			// The squad screen is returned only once its PayToSkip button shows, which means a
			// troop is returning.
			RunUntil(() => Find(selector, "Frame/Footer/PayToSkip").activeSelf);
			return selector;
		}

		/// <summary>
		/// A PvP battle started from the HUD's battle menu, once its HUD is up.
		/// </summary>
		private BattleHud StartPvPBattle()
		{
			// Makes sure an opponent exists before the search.
			server.Players.Create(null);
			Click(CanvasHud.Instance, "Battle");
			Click(Current<BattleSelectDialog>().GetComponentInChildren<BattleZoneItem>(), "Attack");
			BattleSetupTroopSelector selector = Current<BattleSetupTroopSelector>();
			RunUntil(() => Find(selector, "Frame/Shuttle").activeSelf);
			Click(selector, "Frame/Footer/Launch");
			// The HUD is read only after the scene is in battle, the transition has faded out, the
			// battle HUD is up, and two more frames have passed.
			RunUntil(() => Session.Instance.Scenes.AtBattle() && Transition.State == TranstionState.FadedOut && WorldView.Current.HudUi is BattleHud);
			RunFrames(2);
			return (BattleHud)WorldView.Current.HudUi;
		}

		/// <summary>
		/// Presses the troop button that is not selected, as a finger starting a drag from the HUD.
		/// </summary>
		private DeployTroopButton PressTheUnselectedTroop(BattleHud hud)
		{
			// Single fails unless exactly one troop button is unselected, so the squad must hold
			// exactly two troops.
			DeployTroopButton dragged = hud.GetComponentsInChildren<DeployTroopButton>().Single(b => !b.Selected);
			UICamera.hoveredObject = dragged.gameObject;
			Input.SetMouse(Vector3.zero, true);
			RunFrames(1);
			UICamera.Notify(dragged.gameObject, "OnPress", true);
			return dragged;
		}

		/// <summary>
		/// The screen point a finger dragging a troop holds to put it at this place: a dragged troop
		/// goes a little above the finger, so the finger does not hide it.
		/// </summary>
		private static Vector3 UnderFinger(float x, float y)
		{
			// The offset is 5% of the screen height. On a screen 1000 pixels tall, the finger sits
			// 50 pixels below the point where the troop should go.
			return ScreenPoint(x, y) - new Vector3(0f, Screen.height * 0.05f, 0f);
		}
	}
}
