/*
 * Runs the troop upgrade and combiner unlock commands directly, without any screen, and checks
 * each one twice: on the local profile and in what the server received or holds. The constructor
 * starts the server before the game, which the tests rely on for Profile, Sent and Me. Each test
 * reads the resource counts before a command so that the drop can be measured after it.
 */
using comms;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using Xunit;

namespace Comms.Tests
{
	/// <summary>
	/// The troop and combiner commands' jobs as their callers run them, in a game started against
	/// the game server stand-in: the local change and the request the server received.
	/// </summary>
	[Collection("game")]
	public class TroopCommandTests : GameTest
	{
		public TroopCommandTests()
		{
			StartServer();
			StartGame();
		}

		[Fact]
		public void AWorkshopUpgradeTakesTheTrooperToItsNextLevel()
		{
			TroopTemplate trooper = Config.Shared.GetTroopById("trooper-1");
			TroopTemplate next = Config.Shared.GetTroopById("trooper-2");
			TroopLevelTO level = Profile.Troops.GetTroopLevelByTroopId("trooper-1");
			int gold = Profile.Resources.Get(ResourceType.GOLD);

			// The second workshop slot is still locked.
			StartUpgradeTroopStageCommand.CreateAndEnqueue(trooper, 1);
			// Slot 0 is free, so this call's request is the one checked, and slot 1 stays empty.
			StartUpgradeTroopStageCommand.CreateAndEnqueue(trooper, 0);
			ReqUpgradeTroopStage started = Sent(r => r.upgradeTroopStage);
			Assert.Null(Profile.Troops.GetUpgradeSlots()[1]);
			Assert.Equal("trooper-1", started.troopId);
			Assert.Equal("trooper-1", Profile.Troops.GetUpgradeSlots()[0].troopId);
			Assert.Equal(started.startTime, level.upgradeStageStartTime);
			// Gold drops by the first cost of the next level's template. The same amount shows
			// both locally and in the server's copy of the profile.
			Assert.Equal(gold - next.costs[0].amount, Profile.Resources.Get(ResourceType.GOLD));
			Assert.Contains(Me.State.profile.resources, r => r.type == ResourceType.GOLD && r.amount == gold - next.costs[0].amount);

			// Finishing at the current server time completes the stage. The level's troop becomes
			// trooper-2, and the slot's troop id is left empty.
			FinishUpgradeTroopStageCommand.StartSequence(level, ServerTime.Instance.GetCurrentTimeLong());
			ReqFinishTroopStage finished = Sent(r => r.finishTroopStage);
			Assert.Equal("trooper-1", finished.troopIdBefore);
			Assert.Equal("trooper-2", finished.troopIdAfter);
			Assert.Equal("trooper-2", level.troopId);
			Assert.Equal("", Profile.Troops.GetUpgradeSlots()[0].troopId);
		}

		[Fact]
		public void ACombinerUnlockStartsAndIsSkippedToTheEnd()
		{
			ICombiner combiner = Profile.Combiners.FirstCombiner;
			int gold = Profile.Resources.Get(ResourceType.GOLD);

			StartUnlockCombinerCommand.CreateAndEnqueue(combiner.IdentityTemplate);
			ReqUnlockCombiner started = Sent(r => r.unlockCombiner);
			Assert.Equal(combiner.IdentityTemplate.id, started.combinerId);
			Assert.Equal(Combiner.UnlockState.Unlocking, combiner.UnlockStatus);
			Assert.Equal(gold - combiner.IdentityTemplate.unlockCosts[0].amount, Profile.Resources.Get(ResourceType.GOLD));
			// Diamonds are read after the unlock starts, so the check below measures the skip's
			// cost alone.
			int diamonds = Profile.Resources.Get(ResourceType.DIAMONDS);

			PayToSkipUnlockCombinerCommand.CreateAndEnqueue(combiner.LevelTO);
			ReqPayToSkipUnlockCombiner skipped = Sent(r => r.payToSkipUnlockCombiner);
			Assert.Equal(combiner.IdentityTemplate.id, skipped.combinerId);
			// The expected drop comes from the cost carried in the sent request. The Unlocked
			// state is waited for, because it may not arrive in the same frame.
			Assert.Equal(diamonds - skipped.cost.amount, Profile.Resources.Get(ResourceType.DIAMONDS));
			RunUntil(() => combiner.UnlockStatus == Combiner.UnlockState.Unlocked);
		}
	}
}
