using System.Linq;
using comms;
using com.torvinex.wolf.config;
using Xunit;

namespace Comms.Tests
{
	/// <summary>
	/// The troop workshop's upgrade dialog and the combiner lab's panel: what their buttons send.
	/// </summary>
	[Collection("game")]
	public class WorkshopScreenTests : ScreenTestBase
	{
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
