/*
 * Stores the league-change payload and hands it to the contests model both live and at sync. Only
 * a live arrival also writes the new league level and progress into the profile's alliance info,
 * and only when the player has an alliance.
 */
using com.torvinex.wolf.commands;

public class AllianceLeagueChangeNotification : NotificationBase
{
	private AllianceLeagueChangeTO changeTo;

	public override void PopulateFromTo(NotificationTO notificationTo)
	{
		base.PopulateFromTo(notificationTo);
		
		changeTo = notificationTo.allianceLeagueChange;
	}

	protected override void OnAddedLive()
	{
		base.OnAddedLive();
		
		Profile.Contests.ProcessLeagueChangeNotification(changeTo);
        
        if (Profile.Alliance != null)
        {
            Profile.Alliance.Info.LeagueLevel = changeTo.newLeague;
            Profile.Alliance.Info.LeagueLevelProgress = changeTo.newLeagueProgress;
        }
	}

	protected override void OnAddedAtSync()
	{
		base.OnAddedAtSync();
		
		Profile.Contests.ProcessLeagueChangeNotification(changeTo);
	}
}
