using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using Xunit;

namespace Comms.Tests
{
	/// <summary>
	/// The player's level: enough XP raises it at home and the level-up dialog shows the new level's reward.
	/// </summary>
	[Collection("game")]
	public class ProfileScreenTests : ScreenTestBase
	{
		[Fact]
		public void GainingTheXpForLevelTwoShowsItsRewardAndClaimingClosesWithTheGoldKept()
		{
			PlayerLevel level2 = Config.Shared.playerLevels[1];
			int gold = Profile.Resources.Get(ResourceType.GOLD);

			Profile.Resources.Add(ResourceType.XP, level2.xpRequired);
			ReqPlayerLevelUp sent = Sent(r => r.playerLevelUp);
			RunUntil(() => RootUI.Instance.GetCurrentDialog() is PlayerLevelIncreasedDialog);
			PlayerLevelIncreasedDialog dialog = Current<PlayerLevelIncreasedDialog>();

			Assert.Equal("2", Label(dialog, "Frame/Number"));
			Assert.Equal("50 " + ResourceType.GOLD.GetName(), Find(dialog, "Frame/Prizes").GetComponentInChildren<PortraitPanelSymbol>().Title);
			Assert.False(Find(dialog, "Frame/Prizes/Prize2").activeSelf);
			Assert.Equal(2, sent.levelAfter);
			Assert.Equal(50, Assert.IsType<CurrencyReward>(Assert.Single(sent.rewards)).resource.amount);

			Click(dialog, "Frame/Claim");
			RunUntil(() => dialog == null);
			Assert.Equal(2, Profile.Info.GetLevel());
			Assert.Equal(gold + 50, Profile.Resources.Get(ResourceType.GOLD));
		}
	}
}
