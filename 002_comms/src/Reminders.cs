using System.Collections.Generic;
using com.torvinex.wolf.config;

/// <summary>
/// Reminders for the player of things that become ready while they are away (as device
/// notifications). Any change that may move them invalidates the set; it is worked out again on
/// the next frame: the time the battle stones are full again.
/// </summary>
public class Reminders : ISessionManaged
{
	private bool invalid = true;

	private readonly SortedDictionary<long, string> scheduled = new SortedDictionary<long, string>();

	public void Invalidate()
	{
		invalid = true;
	}

	public void Update()
	{
		if (!invalid || !Session.HasProfile)
		{
			return;
		}
		invalid = false;
		scheduled.Clear();
		UserProfile profile = Session.Instance.Profile;
		int missing = profile.Resources.GetCap(ResourceType.STONES, hardCap: true) - profile.Resources.Get(ResourceType.STONES);
		if (missing > 0 && Config.Globals != null)
		{
			long full = DateUtils.DateTimeToUnixMSTimestamp(profile.Records.stonesHarvestTime) + missing * (long)Config.Globals.stoneRechargeTimeSeconds * 1000L;
			if (full > ServerTime.Instance.GetCurrentTimeLong())
			{
				scheduled[full] = Lang.Tran("reminder-stones-full", "Your battle stones are full!");
			}
		}
		Logger.DebugCh(LogChannels.Notification, "Reminders: " + scheduled.Count);
	}

	public void Dispose()
	{
		scheduled.Clear();
	}
}
