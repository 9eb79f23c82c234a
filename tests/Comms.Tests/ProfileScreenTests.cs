/*
 * Checks profile changes made at home through ScreenTestBase's screen helpers: gaining level two's
 * XP and claiming its reward, claiming the hub's open quest, the names shown in the shop and the
 * inventory, and swapping faction in the settings. Each test compares what the screen shows with
 * what the profile holds and with the request sent to the server.
 */
using System.Linq;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using Xunit;

namespace Comms.Tests
{
	/// <summary>
	/// The player's profile at home: the level-up dialog with the new level's reward, the hub's
	/// quests, the faction choice in the settings, and the names the shop and inventory show.
	/// </summary>
	[Collection("game")]
	public class ProfileScreenTests : ScreenTestBase
	{
		[Fact]
		public void GainingTheXpForLevelTwoShowsItsRewardAndClaimingClosesWithTheGoldKept()
		{
			// playerLevels[1] is level two, and its xpRequired is added in a single step to reach
			// it.
			PlayerLevel level2 = Config.Shared.playerLevels[1];
			int gold = Profile.Resources.Get(ResourceType.GOLD);

			// Adding the XP sends the level-up request at once, but the dialog appears only after
			// frames run.
			Profile.Resources.Add(ResourceType.XP, level2.xpRequired);
			ReqPlayerLevelUp sent = Sent(r => r.playerLevelUp);
			RunUntil(() => RootUI.Instance.GetCurrentDialog() is PlayerLevelIncreasedDialog);
			PlayerLevelIncreasedDialog dialog = Current<PlayerLevelIncreasedDialog>();

			Assert.Equal("2", Label(dialog, "Frame/Number"));
			Assert.Equal("50 " + ResourceType.GOLD.GetName(), Find(dialog, "Frame/Prizes").GetComponentInChildren<PortraitPanelSymbol>().Title);
			// Level two's reward is a single prize of 50 gold, so the second prize slot stays
			// hidden.
			Assert.False(Find(dialog, "Frame/Prizes/Prize2").activeSelf);
			Assert.Equal(2, sent.levelAfter);
			Assert.Equal(50, Assert.IsType<CurrencyReward>(Assert.Single(sent.rewards)).resource.amount);

			Click(dialog, "Frame/Claim");
			// In Unity a destroyed dialog compares equal to null, which ends the wait.
			RunUntil(() => dialog == null);
			Assert.Equal(2, Profile.Info.GetLevel());
			Assert.Equal(gold + 50, Profile.Resources.Get(ResourceType.GOLD));
		}

		[Fact]
		public void TheHubsQuestsOfferTheClaimableQuestWhoseClaimPaysItsReward()
		{
			int gold = Profile.Resources.Get(ResourceType.GOLD);
			Click(CanvasHud.Instance, "Hub");
			HubDialog hub = Current<HubDialog>();
			Assert.Equal("1", Label(hub, "Frame/Buttons/Quests/Rooster/Count"));

			Click(hub, "Frame/Buttons/Quests");
			BasicDialog quests = Current<BasicDialog>();
			Click(quests.GetComponentsInChildren<ButtonSymbol>().Single(b => b.InternalLabels[0].text == Lang.Tran("quest-castle-name")).gameObject);

			Assert.Equal("castle-quest", Sent(r => r.completeQuest).questId);
			Assert.Equal(gold + 50, Profile.Resources.Get(ResourceType.GOLD));
			// Claiming the castle quest pays 50 gold and leaves no claimable quest.
			Assert.Equal(0, Profile.Quests.GetNumberOfClaimableQuests());
		}

		[Fact]
		public void TheShopsGoldBundlesAndTheInventorysChestShowTheirNames()
		{
			Click(CanvasHud.Instance, "Shop");
			Click(Current<ShopDialog>().GetComponentsInChildren<UnityEngine.Transform>().First(t => t.name == "resources").gameObject);
			string[] shop = Current<ShopCategoryDialog>().GetComponentsInChildren<UILabel>().Select(l => l.text).ToArray();
			Assert.Contains("Pouch of Gold", shop);
			Assert.Contains("Chest of Gold", shop);
			// All dialogs are closed and two frames run so that the HUD takes the next click.
			RootUI.Instance.CloseAllDialogs();
			RunFrames(2);

			Click(CanvasHud.Instance, "Hub");
			Click(Current<HubDialog>(), "Frame/Buttons/Inventory");
			Assert.Contains("Common Chest", Current<InventoryDialog>().GetComponentsInChildren<UILabel>().Select(l => l.text));
		}

		[Fact]
		public void TheSettingsSwapTheFactionForItsRivalOnceAndTheSwapReachesTheServer()
		{
			FactionConfig rival = Profile.Faction.Faction.rivalFaction;
			Click(CanvasHud.Instance, "Hub");
			Click(Current<HubDialog>(), "Frame/Buttons/Settings");
			SettingsDialog settings = Current<SettingsDialog>();

			Click(settings, "Frame/Pages/Account/Faction");
			// The faction dialog's button is picked by the rival faction's translated name.
			Click(Current<BasicDialog>().GetComponentsInChildren<ButtonSymbol>().Single(b => b.InternalLabels[0].text == Lang.Tran(rival.name)).gameObject);

			Assert.True(Sent(r => r.confirmFaction).swap);
			Assert.Same(rival, Profile.Faction.Faction);
			// The faction entry is hidden after the swap, so the swap can be made only once.
			Assert.False(Find(settings, "Frame/Pages/Account").transform.Find("Faction").gameObject.activeSelf);
		}
	}
}
