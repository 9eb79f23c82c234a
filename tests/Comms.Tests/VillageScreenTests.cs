using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Comms.Tests
{
	/// <summary>
	/// The village's screens: a selected building's context panel and what its buttons lead to.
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
	}
}
