using System.Collections.Generic;
using System.Linq;
using com.torvinex.wolf.config;
using com.torvinex.wolf.liveconfig;
using com.torvinex.wolf.model;

/// <summary>
/// Game events for analytics. No analytics service is connected: events are logged on the
/// analytics channel and the latest are kept in memory.
/// </summary>
public static class Analytics
{
	private const int KeptEvents = 200;

	private static readonly List<string> events = new List<string>();

	private static string clide;

	public static void StartSession()
	{
		TrackEvent("session.start", "clide", clide);
	}

	/// <summary>
	/// Events after this carry the player's id.
	/// </summary>
	public static void AttributeClide(string playerClide)
	{
		clide = playerClide;
	}

	public static void TrackEvent(string eventName, Dictionary<string, string> parameters = null)
	{
		string entry = eventName;
		if (parameters != null && parameters.Count > 0)
		{
			entry += " " + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value).ToArray());
		}
		lock (events)
		{
			events.Add(entry);
			if (events.Count > KeptEvents)
			{
				events.RemoveAt(0);
			}
		}
		Logger.DebugCh(LogChannels.Analytics, "Event " + entry);
	}

	public static void TrackEvent(string eventName, string parameterName, string parameterValue)
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		if (!string.IsNullOrEmpty(parameterName))
		{
			parameters[parameterName] = parameterValue;
		}
		TrackEvent(eventName, parameters);
	}

	public static void TrackFBEvent(string eventName, Dictionary<string, string> parameters)
	{
		TrackFBEvent(eventName, null, parameters);
	}

	public static void TrackFBEvent(string eventName, float? valueToSum = null, Dictionary<string, string> parameters = null)
	{
		Dictionary<string, string> all = parameters != null ? new Dictionary<string, string>(parameters) : new Dictionary<string, string>();
		if (valueToSum.HasValue)
		{
			all["value"] = valueToSum.Value.ToString();
		}
		TrackEvent("fb." + eventName, all);
	}

	public static void TrackFBPurchase(float amountUsd, Dictionary<string, string> parameters)
	{
		TrackFBEvent("Purchase", amountUsd, parameters);
	}

	public static void AddBundleParameters(Dictionary<string, string> parameters, InAppPurchaseTimeline timeline, InAppPurchaseTimelineStep step)
	{
		parameters["bundle_timeline"] = timeline != null ? timeline.id : string.Empty;
		parameters["bundle_timeline_step"] = step != null ? step.id : string.Empty;
	}

	public static void AddTimeLimitedBundleParameters(Dictionary<string, string> parameters, TimeLimitedBundle bundle)
	{
		parameters["time_limited_bundle"] = bundle != null ? bundle.id : string.Empty;
	}

	/// <summary>
	/// The troop ids of the defender's last battle setup, comma separated.
	/// </summary>
	public static string GetDefenderTroopsStringFromPlayerTO(PlayerTO player)
	{
		if (player == null || player.profileExtra == null || player.profileExtra.previousBattleSetup == null)
		{
			return string.Empty;
		}
		return string.Join(",", player.profileExtra.previousBattleSetup.troops.Select(t => t.troopConfigId).ToArray());
	}

	public static void ReportTroopsAvailable(List<TroopTemplate> troops)
	{
		TrackEvent("troops.available", "troops", string.Join(",", troops.Select(t => t.id).ToArray()));
	}

	/// <summary>
	/// The group of in-game item a requirement is about: building, troop, or another kind of entity.
	/// </summary>
	public static string GetIGGroup(RequirementContext context)
	{
		if (context == null || context.Target == null)
		{
			return "other";
		}
		if (context.Target is BuildingTemplate)
		{
			return "building";
		}
		if (context.Target is TroopTemplate)
		{
			return "troop";
		}
		return context.Target.GetType().Name;
	}

	/// <summary>
	/// The points event running while the battle is fought, if any.
	/// </summary>
	public static void AddPointsEventParameters(Dictionary<string, string> parameters, PVPWorldSetup setup)
	{
		PointsEvent pointsEvent = Config.LiveHandle != null ? Config.LiveHandle.GetCurrentRunningPointsEvent() : null;
		if (setup != null && pointsEvent != null)
		{
			parameters["points_event"] = pointsEvent.id;
		}
	}
}
