/*
 * Works out how long a troop stays unavailable after battle, from its last-used time, the global
 * return seconds and the server time.
 */
using System;
using com.torvinex.wolf.config;

/// <summary>
/// Troops sent to battle take troopReturnTimeSeconds (globals) to come back before they can fight
/// again; 0 turns return times off.
/// </summary>
public static class TroopReturnTimeUtil
{
	public static bool IsReturnTimeEnabled()
	{
		return Config.Globals.troopReturnTimeSeconds > 0;
	}

	public static TimeSpan TimeRemainingForTroop(TroopUpgradePath upgradePath)
	{
		// Zero whenever return times are off, there is no path or profile, or the troop was never
		// used.
		if (!IsReturnTimeEnabled() || upgradePath == null || !Session.HasProfile)
		{
			return TimeSpan.Zero;
		}
		long lastUsed = Session.Instance.Profile.Troops.GetLastUsedTime(upgradePath);
		if (lastUsed <= 0)
		{
			return TimeSpan.Zero;
		}
		// With a return time of 3600 seconds and a last use 1000 seconds ago, 2600 seconds are
		// left. Past the return time, the result clamps to zero.
		DateTime back = DateUtils.UnixTimeStampToDateTime(lastUsed).AddSeconds(Config.Globals.troopReturnTimeSeconds);
		TimeSpan remaining = back - ServerTime.Instance.GetCurrentTime();
		return remaining > TimeSpan.Zero ? remaining : TimeSpan.Zero;
	}

	public static bool CanTroopBeUsed(TroopUpgradePath upgradePath)
	{
		return TimeRemainingForTroop(upgradePath) <= TimeSpan.Zero;
	}

	public static string GetTroopUnavailableReasonString(TroopUpgradePath upgradePath)
	{
		// The troop name falls back to the path id when the path has no troop identity.
		return Lang.Tran("troop-returning", new System.Collections.Generic.Dictionary<string, string>
		{
			{ "troop", upgradePath.troopIdentity == null ? upgradePath.id : Lang.Tran(upgradePath.troopIdentity.name) },
			{ "time", DateUtils.CreateFriendlyTimeSpanString(TimeRemainingForTroop(upgradePath), string.Empty, false) }
		}, "[troop] returns in [time]");
	}
}
