using System.Collections.Generic;
using System.Linq;
using Xunit;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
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
			EntityBuilding castle = Profile.World.Entities.IterateBuildings().First(b => b.Template.id == "castle-1");

			TileWorld.Primary.Editor.Select(castle.Entity);
			RunFrames(2);
			CanvasCtxCastle panel = CanvasHud.Instance.GetComponentInChildren<CanvasCtxCastle>();
			Assert.Same(castle.Entity, panel.CurrentEntity);
			Assert.Equal(EntityConfigUtils.GetLevelString(2), Label(panel, "NextLevel"));
			Assert.Equal("1,000", Label(panel, "Upgrade/Cost/Amount"));

			Click(panel, "Upgrade/Button");
			Assert.Equal("castle-2", Sent(r => r.upgradeBuilding).upgradeTargetTemplateId);
			Assert.True(castle.BeingUpgraded);
			Assert.Equal("1", Label(panel, "Upgrade/Skip"));

			Click(panel, "Upgrade/Button");
			Assert.Equal("castle-2", Sent(r => r.payToSkipBuilding).upgradeTargetTemplateId);
			RunUntil(() => RootUI.Instance.GetCurrentDialog() is UpgradedCastleDialog);
			Assert.False(panel.gameObject.activeSelf);
			UpgradedCastleDialog upgraded = Current<UpgradedCastleDialog>();
			string level = Lang.Tran("upgraded-buildinglevel", new Dictionary<string, string> { { "name", EntityConfigUtils.GetName(castle.TemplateAsBuilding) }, { "level", "2" } }, "[name] Level [level] upgrade completed").ToUpper();
			Assert.Equal(level, Label(upgraded, "Frame/SubTitle"));
		}

		[Fact]
		public void PickingATroopForTheOutpostAssignsItOnTheServerAndInTheVillage()
		{
			TroopAssignableBuilding outpost = Profile.World.Entities.IterateBuildings().First(b => b.Template.id == "outpost-1").Entity.FindComponent<TroopAssignableBuilding>();

			TileWorld.Primary.Editor.Select(outpost.Entity);
			RunFrames(2);
			CanvasCtxAssignTroop panel = CanvasHud.Instance.GetComponentInChildren<CanvasCtxAssignTroop>();
			Assert.Same(outpost.Entity, panel.CurrentEntity);
			Assert.True(Find(panel, "None").activeSelf);

			Click(panel, "Change");
			TroopSelectorDialog selector = Current<TroopSelectorDialog>();
			TroopSelectorGridItem trooper = selector.GetComponentsInChildren<TroopSelectorGridItem>().Single(i => i.Troop.id == "trooper-1");
			Click(trooper.gameObject);

			ReqAssignTroopToBuilding sent = Sent(r => r.assignTroopToBuilding);
			Assert.Equal(outpost.Entity.Id, sent.buildingId);
			Assert.Equal("trooper-1", sent.troopId);
			Assert.Equal("trooper-1", outpost.GetAssignedTroop().id);
		}

		[Fact]
		public void TheWorkshopPromptOpensTheUpgradeDialogWhichStartsTheTroopersUpgrade()
		{
			TroopTemplate trooper = Config.Shared.GetTroopById("trooper-1");
			int gold = Profile.Resources.Get(ResourceType.GOLD);

			Assert.True(WorkshopPrompt.ConsiderShowing(trooper));
			RunUntil(() => RootUI.Instance.GetCurrentDialog() is BasicDialog);
			BasicDialog prompt = Current<BasicDialog>();
			Click(prompt.GetComponentsInChildren<ButtonSymbol>().First(b => b.InternalLabels[0].text == Lang.Tran("workshop-prompt-button", "Upgrade")).gameObject);

			WeaponUpgradeDialog upgrade = Current<WeaponUpgradeDialog>();
			Assert.Equal(Lang.Tran("troop-trooper-name"), Label(upgrade, "Frame/Name"));
			Assert.Equal("200", Label(upgrade, "Frame/Upgrade/Cost/Amount"));
			Click(upgrade, "Frame/Upgrade/Button");

			Assert.Equal("trooper-1", Sent(r => r.upgradeTroopStage).troopId);
			Assert.Equal(gold - 200, Profile.Resources.Get(ResourceType.GOLD));
			Assert.Equal("trooper-1", Profile.Troops.GetUpgradeSlots()[0].troopId);
			Assert.Null(RootUI.Instance.GetCurrentDialog() as WeaponUpgradeDialog);
		}

		[Fact]
		public void TheCombinerLabsPanelActivatesTheCombinerPickedInTheSelector()
		{
			ICombiner combiner = Profile.Combiners.FirstCombiner;
			StartUnlockCombinerCommand.CreateAndEnqueue(combiner.IdentityTemplate);
			Sent(r => r.unlockCombiner);
			PayToSkipUnlockCombinerCommand.CreateAndEnqueue(combiner.LevelTO);
			Sent(r => r.payToSkipUnlockCombiner);
			RunUntil(() => combiner.ReadyToUse());
			RootUI.Instance.CloseAllDialogs();
			int gold = Profile.Resources.Get(ResourceType.GOLD);

			EntityBuilding lab = Profile.World.Entities.IterateBuildings().First(b => b.Template.id == "combinerlab-1");
			TileWorld.Primary.Editor.Select(lab.Entity);
			RunFrames(2);
			CanvasContextCombinerLab panel = CanvasHud.Instance.GetComponentInChildren<CanvasContextCombinerLab>();
			Assert.Same(lab.Entity, panel.CurrentEntity);
			Assert.Equal(gold + " / 100", Label(panel, "NotInUse/Activate/Cost/Amount"));

			Click(panel, "NotInUse/Activate/Button");
			ActivateCombinerSelectorDialog selector = Current<ActivateCombinerSelectorDialog>();
			CombinerSelectorItem item = selector.GetComponentsInChildren<CombinerSelectorItem>().Single();
			Click(item.gameObject);
			Assert.True(Find(item, "Selected").activeSelf);
			Click(selector, "Frame/Activate");

			Assert.Equal(combiner.IdentityTemplate.id, Sent(r => r.activateCombinerLab).combinerId);
			Assert.Equal(gold - 100, Profile.Resources.Get(ResourceType.GOLD));
			Assert.Same(combiner, Profile.Combiners.ActiveCombiner);
			Assert.True(Find(panel, "LabActive").activeSelf);
		}
	}
}
