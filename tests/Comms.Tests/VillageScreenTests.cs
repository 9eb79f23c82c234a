/*
 * Drives village screens with taps, clicks and drags in a started game and checks each step three
 * ways: the UI shown, the request the server received and the changed profile. Helpers at the end
 * reach the screens the tests share: the combiner lab, a troop's info, a bought building, a
 * pointer drag, a castle raised to level 2 and a ready combiner. Many steps click one button
 * twice. The first click starts the work and the second pays to skip it. The test then runs frames
 * until the result dialog is on top, because that dialog appears only after further frames.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using comms;

namespace Comms.Tests
{
	/// <summary>
	/// The village's screens: a selected building's context panel (castle, outpost, combiner lab) and
	/// what its buttons lead to, and the troop workshop's upgrade dialog.
	/// </summary>
	[Collection("game")]
	public class VillageScreenTests : ScreenTestBase
	{
		[Fact]
		public void TheCastlesPanelUpgradesItAndSkippingTheWorkShowsTheUpgradeDialog()
		{
			// The castle starts as castle-1, so its panel offers level 2 at a cost of 1,000 gold.
			EntityBuilding castle = Profile.World.Entities.IterateBuildings().First(b => b.Template.id == "castle-1");

			Tap(castle.Entity);
			CanvasCtxCastle panel = CanvasHud.Instance.GetComponentInChildren<CanvasCtxCastle>();
			Assert.Same(castle.Entity, panel.CurrentEntity);
			Assert.Equal(EntityConfigUtils.GetLevelString(2), Label(panel, "NextLevel"));
			Assert.Equal("1,000", Label(panel, "Upgrade/Cost/Amount"));

			// Upgrade/Button does two jobs: the first click sends upgradeBuilding and starts the
			// work, after which its Skip label reads 1; the second click pays to skip.
			Click(panel, "Upgrade/Button");
			Assert.Equal("castle-2", Sent(r => r.upgradeBuilding).upgradeTargetTemplateId);
			Assert.True(castle.BeingUpgraded);
			Assert.Equal("1", Label(panel, "Upgrade/Skip"));

			Click(panel, "Upgrade/Button");
			Assert.Equal("castle-2", Sent(r => r.payToSkipBuilding).upgradeTargetTemplateId);
			// The result dialog closes the context panel; its subtitle is the translated template
			// filled with the castle's name and level 2, upper-cased.
			RunUntil(() => RootUI.Instance.GetCurrentDialog() is UpgradedCastleDialog);
			Assert.False(panel.gameObject.activeSelf);
			UpgradedCastleDialog upgraded = Current<UpgradedCastleDialog>();
			string level = Lang.Tran("upgraded-buildinglevel", new Dictionary<string, string> { { "name", EntityConfigUtils.GetName(castle.TemplateAsBuilding) }, { "level", "2" } }, "[name] Level [level] upgrade completed").ToUpper();
			Assert.Equal(level, Label(upgraded, "Frame/SubTitle"));
		}

		[Fact]
		public void TheCastlesPanelsStatsTooltipComparesItsHealthWithTheNextLevels()
		{
			Tap(Building("castle-1").Entity);
			CanvasCtxCastle panel = CanvasHud.Instance.GetComponentInChildren<CanvasCtxCastle>();

			Click(panel, "Stats");
			Assert.Equal("Stats", Label(panel.StatsTooltip.DisplayedTooltip, "Title"));
			// The description compares castle-1 with the next level: health 2,000 with the 1,000
			// the upgrade adds, then damage per second, damage and range, one per line.
			Assert.Equal("Health: 2,000 (+1,000)\nDamage per second: 4\nDamage: 4\nRange: 6.0", Label(panel.StatsTooltip.DisplayedTooltip, "Desc"));
		}

		[Fact]
		public void AMineBoughtInTheShopIsGivenUpOnCancelAndBuiltOnDone()
		{
			// Gold is read after the castle helper has refunded its upgrade cost, so the final
			// check sees only the mine's price of 150.
			CastleAtLevel2();
			int gold = Profile.Resources.Get(ResourceType.GOLD);

			EntityBuilding placed = BuyBuilding("goldmine-1");
			// A bought building starts as a placeholder in edit mode; Cancel removes it and leaves
			// edit mode, so the second purchase starts afresh.
			Assert.True(placed.Entity.Selectable.Placeholder);
			Click(CanvasHud.Instance, "EditMode/Cancel");
			Assert.True(placed.Entity.IsRemoved);
			Assert.False(TileWorld.Primary.Editor.EditMode);

			placed = BuyBuilding("goldmine-1");
			TilePosition bought = placed.Entity.Position.TopLeft;
			// Drags from the middle of the placeholder's top-left tile (x + 0.5, y + 0.5) to 22.5,
			// 10.5; the sent x is 22, the tile holding that point.
			Drag(bought.x + 0.5f, bought.y + 0.5f, 22.5f, 10.5f);
			Click(CanvasHud.Instance, "EditMode/Done");
			ReqStartBuilding sent = Sent(r => r.startBuilding);
			Assert.Equal("goldmine-1", sent.templateId);
			Assert.Equal(placed.Entity.Id, sent.buildingId);
			Assert.Equal(22, sent.x);
			Assert.True(placed.BeingBuilt);
			Assert.False(placed.Entity.Selectable.Placeholder);
			Assert.Equal(gold - 150, Profile.Resources.Get(ResourceType.GOLD));
		}

		[Fact]
		public void AMineDraggedInEditModeMovesAndItsNewPlaceIsSentOnDone()
		{
			EntityBuilding mine = Building("goldmine-1");

			// The mine can be dragged only after edit mode is entered from the hub and the mine is
			// selected.
			Click(CanvasHud.Instance, "Hub");
			Click(Current<HubDialog>(), "Frame/Buttons/EditMode");
			Tap(mine.Entity);
			// The drag to 11.5, 11.5 leaves the mine at x 16; the second drag to 22.5, 10.5 holds.
			Drag(16.5f, 10.5f, 11.5f, 11.5f);
			Assert.Equal(16, mine.Entity.Position.TopLeft.x);
			Drag(16.5f, 10.5f, 22.5f, 10.5f);
			Click(CanvasHud.Instance, "EditMode/Done");

			// A single move with previousX 16 and newX 22 shows only the final place is sent on
			// Done, not each drag.
			MoveBuildingTO move = Assert.Single(Sent(r => r.editVillage).moveBuildings);
			Assert.Equal((uint)mine.Entity.Id, move.id);
			Assert.Equal(16, move.previousX);
			Assert.Equal(22f, move.newX);
			Assert.Equal(22, mine.Entity.Position.TopLeft.x);
		}

		[Fact]
		public void TappingTheMineCollectsItsGoldAndTappingTheCastleItsStonesButAPressOnTheHudSelectsNothing()
		{
			EntityBuilding mine = Building("goldmine-1");
			// Sets the mine's last harvest an hour back, spends 3 stones and zeroes the stones
			// harvest time, so both the mine and the castle have something to collect.
			mine.Entity.FindComponent<ResourceHarvestEntity>().lastHarvestTime = ServerTime.Instance.GetCurrentTime().AddHours(-1);
			Profile.Resources.Spend(ResourceType.STONES, 3);
			Profile.profileExtraTo.stonesHarvestTime = 0;

			// With the pointer over the HUD's Shop button, a tap on the mine must select nothing;
			// hoveredObject is cleared afterwards so later taps reach the world.
			UICamera.hoveredObject = Find(CanvasHud.Instance, "Shop");
			Tap(mine.Entity);
			UICamera.hoveredObject = null;
			Assert.Empty(TileWorld.Primary.Editor.Selections);

			// The first unhindered tap harvests, and the amount sent equals the mine's full
			// storage amount.
			Tap(mine.Entity);
			ReqHarvestResource harvested = Sent(r => r.harvestResource);
			Assert.Equal(mine.Entity.Id, harvested.buildingId);
			Assert.Equal(mine.TemplateAsBuilding.resourceStorageAmount, harvested.harvested.amount);

			Tap(Building("castle-1").Entity);
			// Tapping the castle sends 8 stones and brings the stones count to its cap.
			Assert.Equal(8, Sent(r => r.harvestStones).harvested);
			Assert.Equal(Profile.Resources.GetCap(ResourceType.STONES, true), Profile.Resources.Get(ResourceType.STONES));
			// A touch at world point 22.5, 11.5 must also leave nothing selected.
			Touch(22.5f, 11.5f);
			Assert.Empty(TileWorld.Primary.Editor.Selections);
		}

		[Fact]
		public void PressingTheMinesChargeOverlayChargesIt()
		{
			EntityBuildingCharges mine = Building("goldmine-1").Entity.FindComponent<EntityBuildingCharges>();
			// Picks the one charge overlay tracking this mine; its timer starts hidden.
			ChargeBuildingOverlay overlay = WorldView.Current.OverlayUi.GetComponentsInChildren<ChargeBuildingOverlay>().Single(o => o.TrackingEntity == mine.Entity);
			Assert.False(Find(overlay, "Display/Time").activeSelf);

			// Sends OnPress straight to the icon; the charge count is 1 at once, while the icon's
			// sprite and the timer change only after two frames.
			UICamera.Notify(Find(overlay, "Display/Icon"), "OnPress", true);
			ReqChargeBuilding sent = Sent(r => r.chargeBuilding);
			Assert.Equal(mine.Entity.Id, sent.buildingId);
			Assert.Equal(1, mine.Charges);
			RunFrames(2);
			Assert.Equal("charge-full", Find(overlay, "Display/Icon").GetComponent<UISprite>().spriteName);
			Assert.True(Find(overlay, "Display/Time").activeSelf);
		}

		[Fact]
		public void TheCastlesPanelSwitchesItToTheVariantPickedInTheSelection()
		{
			EntityBuilding castle = Building("castle-1");
			Tap(castle.Entity);
			CanvasCtxCastle panel = CanvasHud.Instance.GetComponentInChildren<CanvasCtxCastle>();
			Assert.Equal("Classic", Label(panel, "Variant/Info/Title"));

			Click(panel, "Variant/Switch");
			VariantSelectionDialog selection = Current<VariantSelectionDialog>();
			// The variant is picked by its shown label, Winter, while the request carries the id
			// winter; the panel's title then follows the switch.
			Click(selection.GetComponentsInChildren<VariantInfo>().Single(v => v.GetComponentInChildren<UILabel>().text == "Winter").gameObject);

			ReqSwitchBuildingVariant sent = Sent(r => r.switchBuildingVariant);
			Assert.Equal(castle.Entity.Id, sent.buildingId);
			Assert.Equal("winter", sent.variantId);
			Assert.Equal("Winter", Label(panel, "Variant/Info/Title"));
		}

		[Fact]
		public void TheMinesUpgradeDialogCountsUpToTheNewRateAtItsAnimationsMarker()
		{
			EntityBuilding mine = Building("goldmine-1");
			Tap(mine.Entity);
			CanvasContextUpgrade panel = CanvasHud.Instance.GetComponentInChildren<CanvasContextUpgrade>();

			// The first click upgrades to goldmine-2, and the second pays to skip the work, which
			// brings up the production dialog.
			Click(panel, "Upgrade/Button");
			Assert.Equal("goldmine-2", Sent(r => r.upgradeBuilding).upgradeTargetTemplateId);
			Click(panel, "Upgrade/Button");
			RunUntil(() => RootUI.Instance.GetCurrentDialog() is UpgradedProductionDialog);
			UpgradedProductionDialog upgraded = Current<UpgradedProductionDialog>();
			RunFrames(2);
			// Two frames after the dialog opens, the value reads 1,800; the test then steps frames
			// until it has counted up to 3,600.
			Assert.Equal("1,800", Label(upgraded, "Frame/Value"));

			RunUntil(() => Label(upgraded, "Frame/Value") == "3,600");
		}

		[Fact]
		public void TheOutpostsUpgradePageUpgradesItAndTheDefaultDialogComparesItsStats()
		{
			Tap(Building("outpost-1").Entity);
			CanvasCtxSections panel = CanvasHud.Instance.GetComponentInChildren<CanvasCtxSections>();

			// The outpost's panel is sectioned: Upgrade/Button opens an inner upgrade page and
			// hides Main. The page is picked as the CanvasContextUpgrade that is not the panel
			// itself, because GetComponentsInChildren also returns the panel.
			Click(panel, "Upgrade/Button");
			CanvasContextUpgrade page = panel.GetComponentsInChildren<CanvasContextUpgrade>().Single(c => c != panel);
			Assert.False(Find(panel, "Main").activeSelf);
			// On that page, the first click starts the upgrade to outpost-2 and the second pays to
			// skip it.
			Click(page, "Upgrade/Button");
			Assert.Equal("outpost-2", Sent(r => r.upgradeBuilding).upgradeTargetTemplateId);
			Click(page, "Upgrade/Button");
			RunUntil(() => RootUI.Instance.GetCurrentDialog() is UpgradedDefaultDialog);

			UpgradedDefaultDialog upgraded = Current<UpgradedDefaultDialog>();
			RunFrames(2);
			Assert.Equal("Health", Label(upgraded, "Frame/Stat1/Title"));
			// The first stat row compares the outpost's health now, 500, with the next level's,
			// 700.
			Assert.Equal("500", Label(upgraded, "Frame/Stat1/Value"));
			Assert.Equal("700", Label(upgraded, "Frame/Stat1/Next"));
		}

		[Fact]
		public void PickingATroopForTheOutpostAssignsItOnTheServerAndInTheVillage()
		{
			// The outpost's TroopAssignableBuilding holds its guard; the panel shows None while no
			// troop is assigned.
			TroopAssignableBuilding outpost = Profile.World.Entities.IterateBuildings().First(b => b.Template.id == "outpost-1").Entity.FindComponent<TroopAssignableBuilding>();

			Tap(outpost.Entity);
			CanvasCtxAssignTroop panel = CanvasHud.Instance.GetComponentInChildren<CanvasCtxAssignTroop>();
			Assert.Same(outpost.Entity, panel.CurrentEntity);
			Assert.True(Find(panel, "None").activeSelf);

			Click(panel, "Change");
			OutpostTroopSelectorDialog selector = Current<OutpostTroopSelectorDialog>();
			// The selector holds exactly one item, trooper-1; picking it sends the assignment and
			// sets the local guard.
			Click(selector.GetComponentsInChildren<OutpostTroopSelectorItem>().Single().gameObject);

			ReqAssignTroopToBuilding sent = Sent(r => r.assignTroopToBuilding);
			Assert.Equal(outpost.Entity.Id, sent.buildingId);
			Assert.Equal("trooper-1", sent.troopId);
			Assert.Equal("trooper-1", outpost.GetAssignedTroop().id);
		}

		[Fact]
		public void AnUpgradedOutpostKeepsItsGuard()
		{
			// Assigns trooper-1 through the same panel steps as the test above, waiting until the
			// request is received.
			EntityBuilding outpost = Building("outpost-1");
			Tap(outpost.Entity);
			Click(CanvasHud.Instance.GetComponentInChildren<CanvasCtxAssignTroop>(), "Change");
			Click(Current<OutpostTroopSelectorDialog>().GetComponentsInChildren<OutpostTroopSelectorItem>().Single().gameObject);
			Sent(r => r.assignTroopToBuilding);

			// Tapping again brings up the sectioned panel, whose upgrade page is started and
			// skipped as in the outpost upgrade test.
			Tap(outpost.Entity);
			CanvasCtxSections panel = CanvasHud.Instance.GetComponentInChildren<CanvasCtxSections>();
			Click(panel, "Upgrade/Button");
			CanvasContextUpgrade page = panel.GetComponentsInChildren<CanvasContextUpgrade>().Single(c => c != panel);
			Click(page, "Upgrade/Button");
			Sent(r => r.upgradeBuilding);
			Click(page, "Upgrade/Button");
			RunUntil(() => RootUI.Instance.GetCurrentDialog() is UpgradedDefaultDialog);
			// An upgrade puts a new entity in place of the old one, reached through ReplacedBy,
			// and the guard must carry over to it.
			Assert.Equal("trooper-1", outpost.ReplacedBy.FindComponent<TroopAssignableBuilding>().GetAssignedTroop().id);
		}

		[Fact]
		public void TheTroopShipsPanelShowsItsShuttlesSeatsAndOpensTheSquadScreen()
		{
			Tap(Building("troopship-1").Entity);
			CanvasCtxShuttle panel = CanvasHud.Instance.GetComponentInChildren<CanvasCtxShuttle>();
			// The troopship's panel reports a capacity of 3, one squad and a squad size of 3.
			Assert.Equal("Holds 3 Transformers", Label(panel, "Capacity"));
			Assert.Equal("1 Squads", Label(panel, "Squads"));
			Assert.Equal("3", Label(panel, "SquadSize/Value"));

			Click(panel, "Change");
			// The bare Current call is this test's last check: Change must have opened the battle
			// setup troop selector.
			Current<BattleSetupTroopSelector>();
		}

		[Fact]
		public void TheWorkshopPromptOpensTheUpgradeDialogWhichStartsTheTroopersUpgrade()
		{
			TroopTemplate trooper = Config.Shared.GetTroopById("trooper-1");
			int gold = Profile.Resources.Get(ResourceType.GOLD);

			// ConsiderShowing must return true for trooper-1; the prompt opens as a BasicDialog
			// after further frames, and its button is found by its translated Upgrade text.
			Assert.True(WorkshopPrompt.ConsiderShowing(trooper));
			RunUntil(() => RootUI.Instance.GetCurrentDialog() is BasicDialog);
			BasicDialog prompt = Current<BasicDialog>();
			Click(prompt.GetComponentsInChildren<ButtonSymbol>().First(b => b.InternalLabels[0].text == Lang.Tran("workshop-prompt-button", "Upgrade")).gameObject);

			WeaponUpgradeDialog upgrade = Current<WeaponUpgradeDialog>();
			Assert.Equal(Lang.Tran("troop-trooper-name"), Label(upgrade, "Frame/Name"));
			Assert.Equal("200", Label(upgrade, "Frame/Upgrade/Cost/Amount"));
			// Pressing the button starts trooper-1's stage in slot 0 for 200 gold and closes the
			// workshop dialog.
			Click(upgrade, "Frame/Upgrade/Button");

			Assert.Equal("trooper-1", Sent(r => r.upgradeTroopStage).troopId);
			Assert.Equal(gold - 200, Profile.Resources.Get(ResourceType.GOLD));
			Assert.Equal("trooper-1", Profile.Troops.GetUpgradeSlots()[0].troopId);
			Assert.Null(RootUI.Instance.GetCurrentDialog() as WeaponUpgradeDialog);
		}

		[Fact]
		public void TheCombinerLabsPanelActivatesTheCombinerPickedInTheSelector()
		{
			// The combiner must be unlocked before the lab can activate it. The unlock's dialogs
			// are closed, and gold is read only now, so the later drop of 100 is the activation
			// price alone.
			ICombiner combiner = UnlockFirstCombiner();
			RootUI.Instance.CloseAllDialogs();
			int gold = Profile.Resources.Get(ResourceType.GOLD);

			EntityBuilding lab = Profile.World.Entities.IterateBuildings().First(b => b.Template.id == "combinerlab-1");
			Tap(lab.Entity);
			CanvasContextCombinerLab panel = CanvasHud.Instance.GetComponentInChildren<CanvasContextCombinerLab>();
			Assert.Same(lab.Entity, panel.CurrentEntity);
			// The cost label pairs the gold on hand with the 100 needed, for example 500 / 100.
			Assert.Equal(gold + " / 100", Label(panel, "NotInUse/Activate/Cost/Amount"));

			Click(panel, "NotInUse/Activate/Button");
			ActivateCombinerSelectorDialog selector = Current<ActivateCombinerSelectorDialog>();
			CombinerSelectorItem item = selector.GetComponentsInChildren<CombinerSelectorItem>().Single();
			// Clicking the item only marks it Selected; the selector's Activate button sends the
			// request and makes it the active combiner.
			Click(item.gameObject);
			Assert.True(Find(item, "Selected").activeSelf);
			Click(selector, "Frame/Activate");

			Assert.Equal(combiner.IdentityTemplate.id, Sent(r => r.activateCombinerLab).combinerId);
			Assert.Equal(gold - 100, Profile.Resources.Get(ResourceType.GOLD));
			Assert.Same(combiner, Profile.Combiners.ActiveCombiner);
			Assert.True(Find(panel, "LabActive").activeSelf);
		}

		[Fact]
		public void TheCombinerSelectorShowsAnUpgradingCombinerAsUpgradingOnly()
		{
			ICombiner combiner = UnlockFirstCombiner();
			// Starts a level-up without finishing it, so the combiner is mid-upgrade when the
			// selector opens.
			LevelUpCombinerCommand.CreateAndEnqueue(combiner.IdentityTemplate, combiner.GetNextLevelTemplate());
			Sent(r => r.levelUpCombiner);
			RootUI.Instance.CloseAllDialogs();

			// Opens the selector directly with an empty callback; two frames let its items build.
			ActivateCombinerSelectorDialog.Show(c => { }, null);
			RunFrames(2);
			CombinerSelectorItem item = Current<ActivateCombinerSelectorDialog>().GetComponentsInChildren<CombinerSelectorItem>().Single();
			Assert.True(Find(item, "Upgrading").activeSelf);
			Assert.False(Find(item, "Unlocked").activeSelf);
		}

		[Fact]
		public void TheCombinerLabsPanelOffersTheGoldMissingToActivate()
		{
			// Spends all but 40 gold, below the 100 the activation needs, so Activate opens the
			// requirement dialog instead of the selector.
			Profile.Resources.Spend(ResourceType.GOLD, Profile.Resources.Get(ResourceType.GOLD) - 40);
			Tap(Building("combinerlab-1").Entity);
			Click(CanvasHud.Instance.GetComponentInChildren<CanvasContextCombinerLab>(), "NotInUse/Activate/Button");
			RequirementDialog offer = Current<RequirementDialog>();
			Assert.Equal(Lang.Tran("not-enough-resource", "ResourceName", WolfLang.GetName(ResourceType.GOLD), "Not Enough [ResourceName]"), offer.Dialog.Title);
			Click(offer, "Frame/Close");
			// Five frames after the offer closes, no activateCombinerLab request may have reached
			// the server.
			RunFrames(5);
			Assert.DoesNotContain(Me.Received, r => r.activateCombinerLab != null);
		}

		[Fact]
		public void TheLabOpensFromItsPanelAndUnlocksLevelsUpAndRanksUpTheCombiner()
		{
			ICombiner combiner = Profile.Combiners.FirstCombiner;
			CombinerLabDialog lab = OpenLab();

			// The Combine button first sends the unlock, then offers to skip it for 20 diamonds;
			// confirming sends the skip and brings up the unlocked dialog.
			Click(lab, "Frame/Rank/Combine/Button");
			Sent(r => r.unlockCombiner);
			Click(lab, "Frame/Rank/Combine/Button");
			DiamondConfirmDialog confirm = Current<DiamondConfirmDialog>();
			Assert.Equal(Lang.Tran("spend-diamond-confirm", "amount", "20", "Do you really want to spend [amount] Diamonds?"), Label(confirm, "Frame/Text"));
			Click(confirm, "Frame/Confirm");
			Assert.Equal(20, Sent(r => r.payToSkipUnlockCombiner).cost.amount);
			RunUntil(() => RootUI.Instance.GetCurrentDialog() is CombinerUpgradeDialog);
			Assert.Equal(Lang.Tran("combiner-unlocked", "Unlocked"), Label(Current<CombinerUpgradeDialog>(), "Frame/State"));
			Click(Current<CombinerUpgradeDialog>(), "Frame/Close");

			// Level-up uses two clicks as well: the first asks for level 2, the second sends
			// finishLevelUpCombiner, and the dialog reports new health 650.
			Click(lab, "Frame/Level/LevelUp/Button");
			Assert.Equal(2, Sent(r => r.levelUpCombiner).upgradeToLevel);
			Click(lab, "Frame/Level/LevelUp/Button");
			Sent(r => r.finishLevelUpCombiner);
			RunUntil(() => RootUI.Instance.GetCurrentDialog() is CombinerUpgradeDialog);
			Assert.Equal("650", Label(Current<CombinerUpgradeDialog>(), "Frame/UpgradeLevel/NewHealth"));
			Click(Current<CombinerUpgradeDialog>(), "Frame/Close");
			Assert.Equal(2, combiner.LevelTemplate.level);

			// The 360 view's Troop button must leave the combiner view uncombined; back in the
			// lab, Combine now sends a rank-up and the combiner enters RankingUp.
			Click(lab, "Frame/View360");
			Click(Current<CombinerDetailDialog>(), "Frame/Troop");
			Assert.False(CombinerLabView.InstanceAsCombinerView.Combined);
			Click(Current<CombinerDetailDialog>(), "Frame/Close");
			Click(lab, "Frame/Rank/Combine/Button");
			Sent(r => r.rankUpCombiner);
			Assert.Equal(Combiner.RankUpState.RankingUp, combiner.RankUpStatus);
		}

		[Fact]
		public void ACombinerRankedUpBeforeItsFirstLevelUpTakesItsNewRanksFirstLevel()
		{
			CombinerLabDialog lab = OpenLab();
			// Runs the same four steps twice, first for the unlock and then for the rank-up:
			// start, press again, confirm the diamond skip, close the dialog. With no level-up in
			// between, the health shown is the new rank's first level, 600.
			foreach (Func<WolfServiceReq, object> started in new Func<WolfServiceReq, object>[] { r => r.unlockCombiner, r => r.rankUpCombiner })
			{
				Click(lab, "Frame/Rank/Combine/Button");
				Sent(started);
				Click(lab, "Frame/Rank/Combine/Button");
				Click(Current<DiamondConfirmDialog>(), "Frame/Confirm");
				RunUntil(() => RootUI.Instance.GetCurrentDialog() is CombinerUpgradeDialog);
				Click(Current<CombinerUpgradeDialog>(), "Frame/Close");
			}
			Assert.Equal("600", Label(lab, "Frame/Level/Health/Value"));
		}

		[Fact]
		public void TheTeamScreensTroopStartsItsWorkshopStageSkipsItForItsTimeCostAndIsViewed()
		{
			// Diamonds are read before any step, so the one skip below accounts for the whole drop
			// of 1.
			int diamonds = Profile.Resources.Get(ResourceType.DIAMONDS);
			Click(TroopInfo("trooper-1"), "Frame/Header/Workshop");
			Click(Current<WeaponUpgradeDialog>(), "Frame/Upgrade/Button");
			Sent(r => r.upgradeTroopStage);

			// TroopInfo closes all dialogs and walks the hub again, so this Workshop click meets
			// the running stage and offers a skip for 1 diamond.
			TroopInfoDialog info = TroopInfo("trooper-1");
			Click(info, "Frame/Header/Workshop");
			WeaponUpgradeDialog upgrade = Current<WeaponUpgradeDialog>();
			Assert.Equal("1", Label(upgrade, "Frame/Upgrade/Skip"));
			Click(upgrade, "Frame/Upgrade/Button");
			ReqPayToSkipTroopStage skipped = Sent(r => r.payToSkipTroopStage);
			Assert.Equal("trooper-2", skipped.troopIdAfter);
			Assert.Equal(diamonds - 1, Profile.Resources.Get(ResourceType.DIAMONDS));
			RunUntil(() => RootUI.Instance.GetCurrentDialog() is UpgradedTroopDialog);
			UpgradedTroopDialog upgraded = Current<UpgradedTroopDialog>();
			Assert.Equal(Lang.Tran("upgrade-troopupgraded-lvl", new Dictionary<string, string> { { "name", Lang.Tran("troop-trooper-name").ToUpper() }, { "level", "2" } }, "[name] UPGRADED TO LEVEL [level]"), Label(upgraded, "Frame/Desc"));
			Click(upgraded, "Frame/Close");
			// Another press on the workshop button after the upgrade leaves slot 0's troopId
			// empty.
			Click(info, "Frame/Header/Workshop");
			Click(Current<WeaponUpgradeDialog>(), "Frame/Upgrade/Button");
			Assert.Empty(Profile.Troops.GetUpgradeSlots()[0].troopId);
			Click(Current<WeaponUpgradeDialog>(), "Frame/Close");

			// View opens the character detail with its troop background scene set up.
			Click(info, "Frame/Header/View");
			Current<CharacterDetailDialog>();
			Assert.NotNull(DialogBackgroundSceneView<TroopLeftAndCentralBackgroundView>.Instance);
		}

		[Fact]
		public void ASecondTroopFindsTheWorkshopBusyAndUnlocksTheNextSlotForItsCost()
		{
			// trooper-1 takes the workshop's slot, then sniper-1 is given to the profile, so the
			// sniper finds the workshop busy.
			StartUpgradeTroopStageCommand.CreateAndEnqueue(Config.Shared.GetTroopById("trooper-1"), 0);
			Sent(r => r.upgradeTroopStage);
			Profile.Troops.SetNewTroops(new[] { Config.Shared.GetTroopById("sniper-1") }, false, TroopsIncrementReason.faction_reinstate);
			int gold = Profile.Resources.Get(ResourceType.GOLD);

			Click(TroopInfo("sniper-1"), "Frame/Header/Workshop");
			// With the slot taken, the button unlocks a second slot for 400 gold, leaving 2 slots;
			// a second press starts the sniper's stage in slot 1.
			Click(Current<WeaponUpgradeDialog>(), "Frame/Upgrade/Button");
			ReqUnlockWorkshopSlot unlocked = Sent(r => r.unlockWorkshopSlot);
			Assert.Equal(2, unlocked.slotsAfter);
			Assert.Equal(gold - 400, Profile.Resources.Get(ResourceType.GOLD));

			Click(Current<WeaponUpgradeDialog>(), "Frame/Upgrade/Button");
			// Waits for the sniper's own request, since the trooper's earlier upgradeTroopStage is
			// also among those received.
			RunUntil(() => Me.Received.Any(r => r.upgradeTroopStage != null && r.upgradeTroopStage.troopId == "sniper-1"));
			Assert.Equal("sniper-1", Profile.Troops.GetUpgradeSlots()[1].troopId);
		}

		/// <summary>
		/// The combiner lab, opened from its building's panel.
		/// </summary>
		private CombinerLabDialog OpenLab()
		{
			Tap(Building("combinerlab-1").Entity);
			Click(CanvasHud.Instance.GetComponentInChildren<CanvasContextCombinerLab>(), "Open");
			// The lab dialog appears only after further frames, so the test steps frames until it
			// is on top.
			RunUntil(() => RootUI.Instance.GetCurrentDialog() is CombinerLabDialog);
			return Current<CombinerLabDialog>();
		}

		/// <summary>
		/// The troop's info, opened from the team screen that the hub's spaceship button shows.
		/// </summary>
		private TroopInfoDialog TroopInfo(string troopId)
		{
			// Closing every dialog and running two frames first lets the Hub button be reached
			// from whatever screen a test has left open.
			RootUI.Instance.CloseAllDialogs();
			RunFrames(2);
			Click(CanvasHud.Instance, "Hub");
			Click(Current<HubDialog>(), "Frame/Buttons/Spaceship");
			Click(Current<TroopSelectorDialog>().GetComponentsInChildren<TroopSelectorGridItem>().Single(i => i.Troop.id == troopId).gameObject);
			return Current<TroopInfoDialog>();
		}

		/// <summary>
		/// Presses the pointer over one place of the world, moves it to another and lets it go there.
		/// </summary>
		private void Drag(float fromX, float fromY, float toX, float toY)
		{
			// Each pointer state is held for one frame, so press, move and release reach the game
			// in separate frames.
			UnityEngine.Input.SetMouse(ScreenPoint(fromX, fromY), true);
			RunFrames(1);
			UnityEngine.Input.SetMouse(ScreenPoint(toX, toY), true);
			RunFrames(1);
			UnityEngine.Input.SetMouse(ScreenPoint(toX, toY), false);
			RunFrames(1);
		}

		private static EntityBuilding Building(string templateId)
		{
			// First throws when the village has no building with that template id.
			return Profile.World.Entities.IterateBuildings().First(b => b.Template.id == templateId);
		}

		/// <summary>
		/// The castle upgraded and the work skipped, with the gold it cost given back, so that the
		/// shop's gold mine may be built.
		/// </summary>
		private void CastleAtLevel2()
		{
			EntityBuilding castle = Building("castle-1");
			// Starts the upgrade, pays to skip it, and waits until the castle is replaced and a
			// dialog is up before closing it.
			StartUpgradeBuildingCommand.CreateAndEnqueue(castle, castle.FindNextLevel());
			new PayToSkipBuildingWorkCommand(castle, null).StartSequence();
			Sent(r => r.payToSkipBuilding);
			RunUntil(() => castle.ReplacedBy != null && RootUI.Instance.GetCurrentDialog() != null);
			RootUI.Instance.CloseAllDialogs();
			// Gives back the 1,000 gold the upgrade took, the cost the castle's panel shows.
			Profile.Resources.Add(ResourceType.GOLD, 1000);
		}

		/// <summary>
		/// Unlocks the first combiner and pays to skip its unlock, so that it is ready to use.
		/// </summary>
		private ICombiner UnlockFirstCombiner()
		{
			ICombiner combiner = Profile.Combiners.FirstCombiner;
			StartUnlockCombinerCommand.CreateAndEnqueue(combiner.IdentityTemplate);
			Sent(r => r.unlockCombiner);
			PayToSkipUnlockCombinerCommand.CreateAndEnqueue(combiner.LevelTO);
			Sent(r => r.payToSkipUnlockCombiner);
			// The unlock completes only after further frames, so the combiner is returned once
			// ReadyToUse holds.
			RunUntil(() => combiner.ReadyToUse());
			return combiner;
		}

		/// <summary>
		/// Picks the building in the shop's building category: the shop closes on the placeholder
		/// the editor puts in the village.
		/// </summary>
		private EntityBuilding BuyBuilding(string templateId)
		{
			Click(CanvasHud.Instance, "Shop");
			// The category is found by a transform named buildings, and the item by a child named
			// after the template id.
			Click(Current<ShopDialog>().GetComponentsInChildren<UnityEngine.Transform>().First(t => t.name == "buildings").gameObject);
			ShopCategoryDialog category = Current<ShopCategoryDialog>();
			Click(category.GetComponentsInChildren<ShopCategoryDialogItem>().First(i => i.GetComponentsInChildren<UnityEngine.Transform>().Any(t => t.name == templateId)).gameObject);
			Assert.True(Find(CanvasHud.Instance, "EditMode").activeSelf);
			// After the pick the HUD is in edit mode, and the editor's first selection is the
			// placeholder.
			return TileWorld.Primary.Editor.Selections[0].Entity.Building;
		}
	}
}
