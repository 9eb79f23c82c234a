using System.Linq;
using Xunit;
using com.torvinex.wolf.commands;

namespace Comms.Tests
{
	/// <summary>
	/// An outpost's context panel: its Change button offers the player's troops and assigns the one picked.
	/// </summary>
	[Collection("game")]
	public class OutpostScreenTests : ScreenTestBase
	{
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
	}
}
