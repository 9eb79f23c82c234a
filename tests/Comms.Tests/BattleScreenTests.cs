using System.Linq;
using comms;
using com.torvinex.wolf.config;
using UnityEngine;
using Xunit;

namespace Comms.Tests
{
	/// <summary>
	/// Battles reached from the home world's Battle button and played from the battle HUD: a zone
	/// of the battle menu, a campaign node, deploying a troop, the camera recorded in the saved
	/// battle, and the screens around a battle.
	/// </summary>
	[Collection("game")]
	public class BattleScreenTests : ScreenTestBase
	{
		[Fact]
		public void AZoneOfTheBattleMenuIsAttackedForItsStoneCost()
		{
			server.Players.Create(null);
			int stones = Profile.Resources.Get(ResourceType.STONES);

			Click(CanvasHud.Instance, "Battle");
			BattleSelectDialog menu = Current<BattleSelectDialog>();
			BattleZoneItem warlands = menu.GetComponentsInChildren<BattleZoneItem>()[1];
			Assert.Equal("Warlands", warlands.NameLabel.text);
			Assert.Equal("2", Label(warlands, "Cost/Amount"));
			Click(warlands, "Attack");
			BattleSetupTroopSelector selector = Current<BattleSetupTroopSelector>();
			RunUntil(() => Find(selector, "Frame/Shuttle").activeSelf);
			Click(selector, "Frame/Footer/Launch");

			RunUntil(() => Session.Instance.Scenes.AtBattle() && Transition.State == TranstionState.FadedOut);
			Assert.Equal("warlands", Sent(r => r.findPlayerToAttack).battleZoneId);
			Assert.Equal(2, Sent(r => r.payForBattle).spendResource.Single().amount);
			Assert.Equal(stones - 2, Profile.Resources.Get(ResourceType.STONES));
		}

		[Fact]
		public void ACampaignNodeOfTheBattleMenuStartsItsBattle()
		{
			Click(CanvasHud.Instance, "Battle");
			BattleSelectDialog menu = Current<BattleSelectDialog>();
			Click(menu, "Frame/Tabs/Campaign");
			PortraitPanelSymbol node = Find(menu, "Frame/Pages/Campaign/Nodes").GetComponentInChildren<PortraitPanelSymbol>();
			Assert.Equal(Lang.Tran("campaign-outskirts-1-name"), node.Title);

			Click(node.gameObject);
			RunUntil(() => Session.Instance.Scenes.AtBattle() && TileWorld.Primary.Setup is CampaignWorldSetup);
			Assert.Equal("outskirts-1", Sent(r => r.startCampaignBattle).campaignNodeId);
		}
	}
}
