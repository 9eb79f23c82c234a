using System;

/// <summary>
/// The player's rooster markers (view times and counts), kept in their profile and saved to the
/// server.
/// </summary>
public static class RoosterUtils
{
	public static DateTime GetRoosterValueAsTime(RoosterType rooster)
	{
		return Session.Instance.Profile.RoosterData.GetRoosterValueAsTime(rooster);
	}

	public static void SetRoosterToCurrentTime(RoosterType rooster)
	{
		Session.Instance.Profile.RoosterData.SetRoosterToCurrentTime(rooster);
	}

	/// <summary>
	/// Records a count and the time it was seen, sending both in one save.
	/// </summary>
	public static void SetCountAndCurrentTime(RoosterType countRooster, int count, RoosterType timeRooster)
	{
		UserRoosterData roosters = Session.Instance.Profile.RoosterData;
		roosters.SetRoosterCount(countRooster, count, false);
		roosters.SetRoosterToCurrentTime(timeRooster);
	}
}
