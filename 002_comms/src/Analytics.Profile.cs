using System.Collections.Generic;
using com.torvinex.wolf.config;
using com.torvinex.wolf.liveconfig;

public static partial class Analytics
{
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
