using com.torvinex.wolf.config;
using comms;
using com.torvinex.wolf.commands;
using UnityEngine;

namespace comms
{
	public class UpdatePlayerLevelCommand : WolfServiceCommand
	{
		public PlayerLevel currentPlayerLevel;
		public PlayerLevel newPlayerLevel;

		public UpdatePlayerLevelCommand() : base()
		{
		}

		/// <summary>
		/// Both levels must be non-null and at least 1, and the new level must be above the
		/// profile's level. currentPlayerLevel is not compared to the profile.
		/// </summary>
		public static void CreateAndEnqueue(PlayerLevel currentPlayerLevel, PlayerLevel newPlayerLevel)
		{
			if (currentPlayerLevel == null || currentPlayerLevel.level < 1)
			{
				Logger.Warn("Current player level is null or less that 1 - Cancelling UpdatePlayerLevelCommand.");
				return;
			}

			if (newPlayerLevel == null || newPlayerLevel.level < 1 || Session.Instance.Profile.Info.GetLevel() >= newPlayerLevel.level)
			{
				Logger.Warn("New player level is null, less that 1, or less than equal to our current level - Cancelling UpdatePlayerLevelCommand.");
				return;
			}

			UpdatePlayerLevelCommand cmd = new UpdatePlayerLevelCommand();
			cmd.currentPlayerLevel = currentPlayerLevel;
			cmd.newPlayerLevel = newPlayerLevel;

			Session.Instance.Network.Enqueue(cmd);
		}

		protected override void Execute(WolfServiceReq req)
		{
			Session.Instance.Quests.PreStateChange();
			// fetch profile to spend resources.
			UserProfile profile = Session.Instance.Profile;
			// XP is consumed by the new level's xpRequired before the level is set.
			profile.Resources.Spend(ResourceType.XP, newPlayerLevel.xpRequired);

			req.playerLevelUp = new ReqPlayerLevelUp()
			{
				levelBefore = currentPlayerLevel.level,
				levelAfter = newPlayerLevel.level
			};
			req.type = ReqRepType.PLAYER_LEVELUP;

			// pop the players level up dialog
			Session.Instance.Queues.QueuePlayerXP( () => {
				PlayerLevelIncreasedDialog.ShowLevelIncrease(currentPlayerLevel, newPlayerLevel);
			});

			// We get the rewards and apply them here on the client, but expect confirmation in the response.
			// In the failure case we need the rewards in the request for rollback.
			foreach (BaseReward reward in newPlayerLevel.levelupRewards)
			{
				ArrayUtils.AddToArray<BaseReward>(ref req.playerLevelUp.rewards, reward);
				Session.Instance.Profile.Records.ApplyReward(reward, Session.Instance.Profile.Inventory);
			}
			// The level is set only after the XP spend and all rewards have been applied.
			profile.Info.SetPlayerLevel(newPlayerLevel);
			Analytics.TrackEvent("player.levelup");
			// The event name carries the level number, e.g. level 7 gives "PlayerLevel7".
			Analytics.TrackFBEvent("PlayerLevel" + newPlayerLevel.level, null, null);

			//send update command for reminders
			Session.Instance.Reminders.Invalidate();
		}
	}
}
