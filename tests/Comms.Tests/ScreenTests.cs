/*
 * Drives the game's dialogs from the home HUD as a player would. Each test opens a screen by
 * clicking a named widget path, reads its labels, and then checks two things: the request the
 * server received, read through Sent, and the local profile. The private helpers chain openers:
 * OpenShopCategory goes from the HUD Shop button to a category, and OpenRename goes from Hub to
 * Settings to the name dialog. Every step confirms with Current that the expected dialog is on top
 * before the next press, so a wrong screen fails at the step that caused it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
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
	/// The game's screens as the player reaches them, in a game started against the game server
	/// stand-in: each opens from its own opener (a HUD button, a dialog's button, Show), its
	/// buttons are pressed through the NGUI stand-in (UICamera.Notify "OnClick"), and the test
	/// looks at its widgets and at what the press did (a command sent, the profile changed).
	/// </summary>
	[Collection("game")]
	public class ScreenTests : ScreenTestBase
	{
		[Fact]
		public void TheHubOpensTheSettingsWhereAFlagSwitchesTheLanguageAndRestarts()
		{
			Assert.NotNull(CanvasHud.Instance);
			// Click runs two frames after notifying, so the dialog the press opens is already on
			// top when Current checks it.
			Click(CanvasHud.Instance, "Hub");
			HubDialog hub = Current<HubDialog>();

			Click(hub, "Frame/Buttons/Settings");
			SettingsDialog settings = Current<SettingsDialog>();
			Assert.Equal(Profile.Name, Label(settings, "Frame/Pages/Account/PlayerName"));
			Assert.Equal(Profile.UniqueName, Label(settings, "Frame/Pages/Account/Username"));

			Click(settings, "Frame/Tabs/Language");
			// Two frames more than Click itself runs pass before the language flags are collected
			// and counted.
			RunFrames(2);
			SettingsLanguageFlag[] flags = settings.GetComponentsInChildren<SettingsLanguageFlag>();
			Assert.Equal(2, flags.Length);
			Assert.Equal("en", DeviceSettings.Language);
			// Single fails if no flag, or more than one, uses the French sprite, so a duplicated
			// flag is caught instead of one being picked.
			SettingsLanguageFlag french = flags.Single(f => f.transform.Find("Image").GetComponent<UISprite>().spriteName == "flag_fr");

			Click(french.gameObject);
			Assert.Equal("fr", DeviceSettings.Language);
			Assert.True(DeviceSettings.LanguageChanged);
			// Choosing a flag restarts the game. The wait needs all three at once: the restart in
			// the log, a session that has logged in again, and a return to the home world.
			RunUntil(() => log.Exists(l => l.Contains("Restarting")) && Session.Exists && Session.Instance.CommsLoginFinished && Session.Instance.Scenes.AtHomeLand());
		}

		[Fact]
		public void TheSettingsRenameThePlayerThroughTheNameDialog()
		{
			NamePlayerDialog dialog = OpenRename();
			// The name field must already offer a non-empty default before anything is typed.
			Assert.False(string.IsNullOrEmpty(dialog.input.defaultText));

			dialog.input.Insert("Wolfden");
			Click(dialog, "Frame/Confirm");

			// The rename is checked on the request the server got and on the profile. The one name
			// change available is used up, so the count goes to zero.
			Assert.Equal("Wolfden", Sent(r => r.reqNameVillage).villageName);
			Assert.Equal("Wolfden", Profile.Name);
			Assert.Equal(0, Profile.Info.NameChangesAvailable);
			Assert.True(dialog.IsClosed);
		}

		[Fact]
		public void TheNameDialogRefusesAShortOrBannedName()
		{
			NamePlayerDialog dialog = OpenRename();

			dialog.input.Insert("ab");
			// A two-letter name is refused in the dialog itself and shows the invalid-name error.
			Click(dialog, "Frame/Confirm");
			Assert.Equal(Lang.Tran("invalid-name", "That name is not valid"), Label(dialog, "Frame/Error"));

			// The field is emptied first so that the second check sees only the banned word.
			dialog.input.value = string.Empty;
			dialog.input.Insert("badword");
			Click(dialog, "Frame/Confirm");
			Assert.Equal(Lang.Tran("invalid-valdedor-name", "This name contains an illegal content"), Label(dialog, "Frame/Error"));

			Assert.False(dialog.IsClosed);
			// Five frames give any queued rename time to reach the server before checking that
			// none did. The profile still holds its one unused name change.
			RunFrames(5);
			Assert.DoesNotContain(Me.Received, r => r.reqNameVillage != null);
			Assert.Equal(1, Profile.Info.NameChangesAvailable);
		}

		[Fact]
		public void AnEmptyNameIsNeverSent()
		{
			// The command is queued directly, without the dialog, so nothing but the command's own
			// handling keeps the empty name from being sent.
			NamePlayerCommand.CreateAndEnqueue(string.Empty);
			RunFrames(5);
			Assert.DoesNotContain(Me.Received, r => r.reqNameVillage != null);
			Assert.False(PlayerInfo.IsYodo1NameValid(string.Empty));
		}

		[Fact]
		public void TheShopBuysGoldWithPremiumCurrency()
		{
			int gold = Profile.Resources.Get(ResourceType.GOLD);
			int premium = Profile.Resources.Get(ResourceType.DIAMONDS);
			ShopCategoryDialog category = OpenShopCategory("resources");

			Click(ShopItem(category, "gold-100"));
			BasicDialog confirm = Current<BasicDialog>();
			Assert.Contains("100", Label(confirm, "Frame/Body"));
			// The confirm dialog's yes button is found by its translated label text, not by a
			// path.
			Click(ButtonLabelled(confirm, Lang.Tran("yes")));

			ReqBuyResource sent = Sent(r => r.buyResource);
			Assert.Equal(100, sent.purchaseResource.amount);
			Assert.Equal(gold + 100, Profile.Resources.Get(ResourceType.GOLD));
			// Buying 100 gold is expected to cost 10 diamonds. From the starting counts, gold
			// rises by 100 and diamonds fall by 10.
			Assert.Equal(premium - 10, Profile.Resources.Get(ResourceType.DIAMONDS));
		}

		[Fact]
		public void TheShopRefusesAPurchaseThePlayerCannotAfford()
		{
			int premium = Profile.Resources.Get(ResourceType.DIAMONDS);
			ShopCategoryDialog category = OpenShopCategory("resources");

			// The test expects gold-1000 to cost more diamonds than the profile holds, so a
			// requirement dialog opens in place of a confirm.
			Click(ShopItem(category, "gold-1000"));

			RequirementDialog refusal = Current<RequirementDialog>();
			Assert.Equal(premium, Profile.Resources.Get(ResourceType.DIAMONDS));
			Click(refusal, "Frame/Close");
			// Five frames pass after the close, so a late buy request would have arrived before
			// the check that none did.
			RunFrames(5);
			Assert.DoesNotContain(Me.Received, r => r.buyResource != null);
		}

		[Fact]
		public void TheGemShopShowsTheStorePriceAndItsPurchaseComesBackUnpaid()
		{
			int premium = Profile.Resources.Get(ResourceType.DIAMONDS);
			ShopCategoryDialog category = OpenShopCategory("gems");
			ShopCategoryDialogItem gems = category.GetComponentsInChildren<ShopCategoryDialogItem>().Single();
			// The price label shows the price the store reports for the bundle.
			Assert.Equal("$4.99", Label(gems, "Price/Label"));

			// The game drops a purchase started within two seconds of the last one as a double tap,
			// and another test's purchase may have been the last one.
			System.Threading.Thread.Sleep(2000);
			// The press starts a store purchase whose request names the bundle. The test then
			// waits for the failure event in the log before checking anything else.
			Click(gems.gameObject);

			Assert.Equal("bundle-gems-small", Sent(r => r.startPurchase).bundleId);
			RunUntil(() => log.Exists(l => l.Contains("OnPurchaseFailedEvent")));
			Assert.Contains(log, l => l.Contains("Yodo1 pay sku-gems-small: unpaid"));
			// After the failed payment, a dialog with the iap-failed title is on top, the purchase
			// lock is cleared, and the diamond count is unchanged.
			Assert.Equal(Lang.Tran("iap-failed-title", "Sorry!"), Current<BasicDialog>().Dialog.Title);
			Assert.Null(WolfIAP.transitionLock);
			Assert.Equal(premium, Profile.Resources.Get(ResourceType.DIAMONDS));
		}

		[Fact]
		public void TheOffersCategoryShowsTheRunningOfferOnce()
		{
			ShopCategoryDialog category = OpenShopCategory("offers");

			// Single fails if the running offer is missing from the offers category or appears
			// more than once.
			Assert.Equal("offer-gems-small", category.GetComponentsInChildren<ShopCategoryDialogItem>().Single().Portrait.TimeLimitedBundle.id);
		}

		[Fact]
		public void TheCrystalShopsGroupedPackBuysThreeChestsAndOpensTheSpaceBridgeWhereASlotsInfoNamesItsChest()
		{
			int premium = Profile.Resources.Get(ResourceType.DIAMONDS);
			ShopCategoryDialog category = OpenShopCategory("crystals");
			// Index 1 takes the second group button of the crystal category, whose label reads Buy
			// 3 and whose cost is 100.
			ShopCategoryDialogGroupButton pack = category.GetComponentsInChildren<ShopCategoryDialogGroupButton>()[1];
			Assert.Equal(Lang.Tran("shop-button-buy-value", "number", "3", "Buy [number]"), Label(pack, "Button/Label"));
			Assert.Equal("100", Label(pack, "Cost/Amount"));

			Click(pack, "Button");
			// The diamond spend is confirmed in a separate dialog before the chest request goes
			// out.
			Click(Current<DiamondConfirmDialog>(), "Frame/Confirm");

			ReqBuyChest sent = Sent(r => r.buyChest);
			Assert.Equal("shop-rare-chest-pack", sent.shopChestId);
			Assert.Equal(premium - 100, Profile.Resources.Get(ResourceType.DIAMONDS));
			// The pack is scheduled, so buying it records a last purchase time for the pack's
			// item.
			Assert.True(Profile.ScheduledItems.GetLastPurchaseTimeForItem("rare-chest-pack").HasValue);
			// After the purchase the space bridge opens on its own. Its slots read 1 and 3: a
			// single common chest, plus the three chests just bought.
			RunUntil(() => RootUI.Instance.GetCurrentDialog() is SpaceBridgeDialog);
			DraggableChestContainer[] slots = Current<SpaceBridgeDialog>().GetComponentsInChildren<DraggableChestContainer>();
			Assert.Equal(new[] { "1", "3" }, slots.Select(slot => Label(slot, "Quantity")));
			Click(slots[0], "Full/Info");
			// The info dialog's body joins the chest's name and description with a blank line
			// between them.
			Assert.Equal(Lang.Tran("chest-common-name") + "\n\n" + Lang.Tran("chest-common-desc"), Label(Current<BasicDialog>(), "Frame/Body"));
		}

		[Fact]
		public void TheCrystalShopsRareChestInfoShowsTheTroopItMayHold()
		{
			ShopCategoryDialog category = OpenShopCategory("crystals");

			// The test goes up from the first group button to the shop item that holds it, then
			// presses that item's Info button.
			Click(category.GetComponentInChildren<ShopCategoryDialogGroupButton>().GetComponentInParent<ShopCategoryDialogItem>(), "Info");

			CrystalContentsDialog contents = Current<CrystalContentsDialog>();
			Assert.Equal(Lang.Tran("chest-rare-name"), contents.Dialog.Title);
			// Single checks that the rare chest lists exactly one possible troop.
			Assert.Equal("trooper", contents.GetComponentsInChildren<TroopSelectorGridItem>().Single().Troop.troopUpgradePath.id);
		}

		[Fact]
		public void TheCrystalShopsScheduledPackStaysLockedOnceBought()
		{
			ShopCategoryDialog category = OpenShopCategory("crystals");
			ShopCategoryDialogGroupButton pack = category.GetComponentsInChildren<ShopCategoryDialogGroupButton>()[1];
			// The pack starts unlocked. After the purchase below, it shows a lock and a countdown
			// requirement, and it reports that it is not available.
			Assert.False(Find(pack, "Locked").activeSelf);

			Click(pack, "Button");
			Click(Current<DiamondConfirmDialog>(), "Frame/Confirm");
			Sent(r => r.buyChest);

			Assert.True(Find(pack, "Locked").activeSelf);
			Assert.StartsWith("Next Available in ", Label(pack, "Requirement"));
			Assert.False(pack.IsAvailable);
			// Reopening the category through the bridge's GetMore and pressing the pack again
			// opens a requirement dialog titled with the countdown, not a confirm.
			Click(Current<SpaceBridgeDialog>(), "Frame/Carousel/GetMore");
			Click(Current<ShopCategoryDialog>().GetComponentsInChildren<ShopCategoryDialogGroupButton>()[1], "Button");
			Assert.StartsWith("Next Available in ", Current<RequirementDialog>().Dialog.Title);
		}

		[Fact]
		public void ABuildingThePlayerCannotHaveYetExplainsItsRequirement()
		{
			ShopCategoryDialog category = OpenShopCategory("buildings");

			Click(ShopItem(category, "goldmine-1"));

			RequirementDialog explained = Current<RequirementDialog>();
			Assert.Equal(Lang.Tran("level-n-castle-required", "Level", "2", "Level [Level] castle required"), explained.Dialog.Title);
			Assert.Contains("2", explained.DescLabel.text);
		}

		[Fact]
		public void TroopInfoShowsTheTroopsLevelsAndItsStatsOnTheInfoTab()
		{
			TroopInfoDialog info = TroopInfoDialog.Show(Config.Shared.GetTroopById("trooper-1"));
			// Show returns the dialog, but two frames run before it is compared with the dialog on
			// top.
			RunFrames(2);

			Assert.Same(info, Current<TroopInfoDialog>());
			Assert.Equal(Lang.Tran("troop-trooper-name"), Label(info, "Frame/Header/Name"));
			Assert.Equal("1", Label(info, "Frame/Header/Level"));
			Assert.Equal("2", Label(info, "Frame/Header/NextLevel"));
			Click(info, "Frame/Tabs/Info");
			Assert.False(Find(info, "Frame/Pages/Bio").activeSelf);
			// At level 1, the Info tab's Health value reads 100 and the bio page is hidden.
			Assert.Equal("100", Label(info, "Frame/Pages/Info/Stats/Health/After"));
			Assert.False(Find(info, "Frame/Pages/Info/Stats/Health/Arrow").activeSelf);

			Click(info, "Frame/Close");
			Assert.True(info.IsClosed);
		}

		[Fact]
		public void TheSpaceBridgesPanelOpensTheBridgeWhereADraggedChestRevealsWhatItHeld()
		{
			int gold = Profile.Resources.Get(ResourceType.GOLD);
			// First throws if the world has no level 1 space bridge, which fails the test at this
			// point.
			EntityBuilding building = Profile.World.Entities.IterateBuildings().First(b => b.Template.id == "spacebridge-1");
			SpaceBridgeOverlay overlay = WorldView.Current.OverlayUi.GetComponentInChildren<SpaceBridgeOverlay>();
			Assert.Equal("1 x CRYSTAL AVAILABLE", Label(overlay, "Button/Text"));

			// Tap maps the building's centre from model to screen coordinates and presses there,
			// which opens the bridge's context panel in the HUD.
			Tap(building.Entity);
			CanvasContextSpaceBridge panel = CanvasHud.Instance.GetComponentInChildren<CanvasContextSpaceBridge>();
			Assert.Equal(Lang.Tran("buttonSpaceBridge-OpenCrystals"), Label(panel, "Top/Button/Label"));
			Click(panel, "Top/Button");
			RunUntil(() => RootUI.Instance.GetCurrentDialog() is SpaceBridgeDialog);
			SpaceBridgeDialog bridge = Current<SpaceBridgeDialog>();
			Assert.NotNull(DialogBackgroundSceneView<SpaceBridgeView>.Instance);
			DraggableChestContainer slot = bridge.GetComponentsInChildren<DraggableChestContainer>().Single();
			Assert.Equal("1", Label(slot, "Quantity"));

			// The drag is built by hand. OnDragStart goes to the chest, the hovered object is set
			// to the collector so that OnDragEnd sees the drop land there, and the hovered object
			// is then cleared so it does not linger for later presses.
			GameObject chest = slot.DraggableItem.gameObject;
			UICamera.Notify(chest, "OnDragStart", null);
			UICamera.hoveredObject = Find(bridge, "Frame/Carousel/Collector");
			UICamera.Notify(chest, "OnDragEnd", null);
			UICamera.hoveredObject = null;

			// The slot's count drops from 1 to 0 as the consume request for the common chest is
			// sent.
			Assert.Equal("0", Label(slot, "Quantity"));
			Assert.Equal("common-chest", Sent(r => r.consumeChest).chestId);
			RunUntil(() => RootUI.Instance.GetCurrentDialog() is RewardDialog);
			RewardDialog reward = Current<RewardDialog>();
			// Gold has already risen by 100 while the reward dialog is still open, before Claim is
			// pressed.
			Assert.Equal(gold + 100, Profile.Resources.Get(ResourceType.GOLD));
			// Two more frames run before the reward's widgets are read.
			RunFrames(2);
			RewardInfo gained = reward.GetComponentInChildren<RewardInfo>();
			Assert.Equal(Lang.Tran("reward-header-resource", "Resources Gained"), Label(gained, "Reward/Header"));
			Assert.Equal("100", Label(gained, "Reward/Resource/Amount"));
			Assert.Empty(Profile.Inventory.GetSupplyDrops());

			// Claiming brings the same bridge dialog back on top. Its drag hint is hidden now, and
			// GetMore opens the crystals category.
			Click(reward, "Frame/Claim");
			Assert.Same(bridge, Current<SpaceBridgeDialog>());
			Assert.False(Find(bridge, "Frame/Carousel/DragHint").activeSelf);
			Click(bridge, "Frame/Carousel/GetMore");
			Assert.Equal("crystals", Current<ShopCategoryDialog>().GetCategory().id);
		}

		[Fact]
		public void ATroopThePlayerHasFoundInAChestShowsWhatTheDuplicateTurnedInto()
		{
			ShopCategoryDialog category = OpenShopCategory("crystals");
			// The first group button belongs to the rare chest item, and the chests it buys appear
			// in the bridge's second slot.
			Click(category.GetComponentsInChildren<ShopCategoryDialogGroupButton>()[0], "Button");
			Click(Current<DiamondConfirmDialog>(), "Frame/Confirm");
			RunUntil(() => RootUI.Instance.GetCurrentDialog() is SpaceBridgeDialog);
			SpaceBridgeDialog bridge = Current<SpaceBridgeDialog>();
			DraggableChestContainer rare = bridge.GetComponentsInChildren<DraggableChestContainer>()[1];

			// A plain click on the chest opens it without dragging it to the collector.
			Click(rare.DraggableItem.gameObject);

			Assert.Equal("rare-chest", Sent(r => r.consumeChest).chestId);
			// The rare chest's troop is expected to be a duplicate, which comes back as a resource
			// amount of 20. While this overlay is up, the bridge hides its carousel.
			RunUntil(() => RootUI.Instance.GetCurrentDialog() is SpaceBridgeDuplicateRewardsOverlay);
			SpaceBridgeDuplicateRewardsOverlay duplicate = Current<SpaceBridgeDuplicateRewardsOverlay>();
			RunFrames(2);
			Assert.Equal("20", Label(duplicate.GetComponentInChildren<RewardInfo>(), "Reward/Resource/Amount"));
			Assert.False(Find(bridge, "Frame/Carousel").activeSelf);

			Click(duplicate, "Frame/Close");
			// Closing the duplicate overlay shows the carousel again.
			Assert.True(Find(bridge, "Frame/Carousel").activeSelf);
		}

		[Fact]
		public void TheCombinerLabUnlocksTheCombinerForItsCost()
		{
			int gold = Profile.Resources.Get(ResourceType.GOLD);
			Session.Instance.Scenes.ShowCombinerLabDialog();
			// The lab is opened through the scene manager, and the test waits until it is on top.
			RunUntil(() => RootUI.Instance.GetCurrentDialog() is CombinerLabDialog);
			CombinerLabDialog lab = Current<CombinerLabDialog>();
			Assert.Equal(Lang.Tran("combiner-vanguard-bot-name"), Label(lab, "Frame/Name"));
			Assert.Equal(Combiner.UnlockState.CanBeUnlocked, Profile.Combiners.FirstCombiner.UnlockStatus);

			// Combining costs 300 gold here. The combiner moves to Unlocking, and the rank panel
			// shows a countdown.
			Click(lab, "Frame/Rank/Combine/Button");

			Assert.Equal("vanguard-bot", Sent(r => r.unlockCombiner).combinerId);
			Assert.Equal(gold - 300, Profile.Resources.Get(ResourceType.GOLD));
			Assert.Equal(Combiner.UnlockState.Unlocking, Profile.Combiners.FirstCombiner.UnlockStatus);
			Assert.True(Find(lab, "Frame/Rank/Countdown").activeSelf);

			// The level panel's button skips the unlock too.
			int diamonds = Profile.Resources.Get(ResourceType.DIAMONDS);
			Click(lab, "Frame/Level/LevelUp/Button");
			Click(Current<DiamondConfirmDialog>(), "Frame/Confirm");
			Assert.Equal("vanguard-bot", Sent(r => r.payToSkipUnlockCombiner).combinerId);
			// Only a drop in diamonds is checked, not the skip's exact price.
			Assert.True(Profile.Resources.Get(ResourceType.DIAMONDS) < diamonds);
		}

		/// <summary>
		/// Opens the shop from the HUD and presses the object named by the id anywhere in the shop
		/// dialog. If several objects match, the first one found is pressed.
		/// </summary>
		private ShopCategoryDialog OpenShopCategory(string id)
		{
			Click(CanvasHud.Instance, "Shop");
			ShopDialog shop = Current<ShopDialog>();
			Click(FindNamed(shop, id));
			return Current<ShopCategoryDialog>();
		}

		/// <summary>
		/// The item of a shop category whose portrait shows the template of the id.
		/// </summary>
		private static GameObject ShopItem(ShopCategoryDialog category, string id)
		{
			// Goes up from the named object to the shop item that holds it, so the press lands on
			// the item itself.
			return FindNamed(category, id).GetComponentInParent<ShopCategoryDialogItem>().gameObject;
		}

		private static GameObject ButtonLabelled(Component root, string text)
		{
			// Labels that are null are skipped, and the first button with any label matching the
			// text is returned.
			ButtonSymbol button = root.GetComponentsInChildren<ButtonSymbol>().FirstOrDefault(b => b.InternalLabels.Any(l => l != null && l.text == text));
			Assert.True(button != null, root.name + " has no button " + text);
			return button.gameObject;
		}

		/// <summary>
		/// The active object of the name anywhere under root.
		/// </summary>
		private static GameObject FindNamed(Component root, string name)
		{
			// Unlike Find's fixed path, this searches every depth below root. On several matches,
			// the first in hierarchy order is used.
			Transform found = root.GetComponentsInChildren<Transform>().FirstOrDefault(t => t.name == name);
			Assert.True(found != null, root.name + " shows no " + name);
			return found.gameObject;
		}

		private NamePlayerDialog OpenRename()
		{
			// Each step checks that the expected dialog is on top before pressing into the next
			// one.
			Click(CanvasHud.Instance, "Hub");
			Click(Current<HubDialog>(), "Frame/Buttons/Settings");
			Click(Current<SettingsDialog>(), "Frame/Pages/Account/ChangeName");
			return Current<NamePlayerDialog>();
		}
	}
}
