using System;
using System.Collections.Generic;
using com.torvinex.wolf.liveconfig;
using com.torvinex.wolf.model;

/// <summary>
/// The player's points in the points event now shown, and how the alliance members contributed to
/// each event. A totaliser event that can be run through again counts its run-throughs as
/// prestige levels.
/// </summary>
public class UserEventPoints : PlayerComponent
{
	public int eventPoints { get; private set; }

	public Dictionary<string, UserEventContributions> Contributions { get; private set; }

	public MyAllianceLeaderboardEntryTO MyAllianceLeaderboardEntry { get; private set; }

	/// <summary>
	/// Raised with the change of the points each time they change.
	/// </summary>
	public event Action<int> Changed;

	public UserEventPoints()
	{
		Contributions = new Dictionary<string, UserEventContributions>();
	}

	public int TotaliserEventPointsToDisplay
	{
		get { return eventPoints; }
	}

	/// <summary>
	/// Whole run-throughs of the totaliser done, short of the event's last one.
	/// </summary>
	public int prestigeLevel
	{
		get
		{
			PointsEvent pointsEvent = Config.LiveHandle.GetCurrentVisiblePointsEvent();
			int max = TotaliserMax(pointsEvent);
			if (max <= 0 || pointsEvent.maxEventRunThroughs <= 0)
			{
				return 0;
			}
			return Math.Min(eventPoints / max, pointsEvent.maxEventRunThroughs - 1);
		}
	}

	/// <summary>
	/// The points the run-throughs before the given prestige level took.
	/// </summary>
	public int GetAmountToRemoveFromEventPoints(int prestige)
	{
		return prestige * TotaliserMax(Config.LiveHandle.GetCurrentVisiblePointsEvent());
	}

	public void PopulateFromTOs(PointsEventParticipationTO[] participations)
	{
		PointsEvent pointsEvent = Config.LiveHandle.GetCurrentVisiblePointsEvent();
		int points = 0;
		if (participations != null && pointsEvent != null)
		{
			foreach (PointsEventParticipationTO participation in participations)
			{
				if (participation.eventId == pointsEvent.id)
				{
					points = participation.points;
				}
				Contributions.Ensure(participation.eventId);
			}
		}
		SetPoints(points);
	}

	public void Add(int points)
	{
		SetPoints(eventPoints + points);
	}

	public void SetPoints(int points)
	{
		int delta = points - eventPoints;
		eventPoints = points;
		if (delta != 0 && Changed != null)
		{
			Changed(delta);
		}
	}

	public void SetMyAllianceLeaderboardEntry(MyAllianceLeaderboardEntryTO entry)
	{
		MyAllianceLeaderboardEntry = entry;
	}

	private static int TotaliserMax(PointsEvent pointsEvent)
	{
		if (pointsEvent == null || pointsEvent.totaliserRewards.Length == 0)
		{
			return 0;
		}
		return pointsEvent.totaliserRewards[pointsEvent.totaliserRewards.Length - 1].eventPointsRequired;
	}
}
