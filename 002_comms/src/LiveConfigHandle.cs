/*
 * Holds the live config (time-limited bundles, points events with totaliser rewards, time-limited
 * chests, debug messages) and decides which entries the client should show at the current server
 * time. An incoming config is accepted only when its publish timestamp is newer than the one held.
 * When a profile with a Clide is present, applying it is queued as non-battle work and re-checked
 * first. The bundle and chest display checks share a pattern: reject null, gate on live status
 * (debug mode also admits ready entries and returns at once), then apply data, requirement and
 * purchase checks and a server-time window with an inclusive start and exclusive end.
 */
using System.Collections.Generic;
using System.Linq;
using com.torvinex.wolf.config;
using com.torvinex.wolf.liveconfig;
using raksha;
using UnityEngine;


public class LiveConfigHandle : ConfigHandle<LiveConfig>
{
#region Public methods - General

public LiveConfigHandle(raksha.RakshaRoot root)
	: base(root)
{
	// Each config change re-scans the debug messages, so they follow whatever config Set has just
	// installed.
	this.ConfigChanged += CheckDebugMessages;
}

public override string Name
{
	// Identifies this handle's config as "liveconfig".
	get { return "liveconfig"; }
}

public void ReceiveUpdate(LiveConfig configTo)
{
	// Stale configs are dropped, and so are configs with the same timestamp: with 1000 held, an
	// incoming 1000 is ignored and 1001 is accepted.
	if (!ShouldUpdateConfig (configTo))
	{
		return;
	}

	Yodo1.Utils.DebugColorG ("LiveConfig ---------- ReceiveUpdate");

		Logger.InfoCh("config", "Received Live Config TO: " + configTo.version);

		// With a signed-in profile the swap is deferred to the non-battle queue. The queued work
		// calls ShouldUpdateConfig again, so a newer config applied while this one waited is not
		// overwritten by it.
		if (Session.HasProfile && !string.IsNullOrEmpty(Session.Instance.Profile.Clide))
		{
			// Update is a little non-critical so we can process this slightly later
			Session.Instance.Queues.QueueNonBattle( () =>
			{
				// Check whether our config is still out of date
				if(ShouldUpdateConfig(configTo))
				{
					Set(configTo);
				}
			} );
		}
		else
		{
			// Without a profile or Clide, the config is applied immediately.
			Set(configTo);
		}
}

public override string GetCachePath()
{
	// Returns null, so no cache location is supplied for the live config.
	return null;
}

/// <summary>
/// With no data held, any incoming config is accepted. Otherwise its publishTimestamp must be
/// strictly greater than the held one.
/// </summary>
bool ShouldUpdateConfig(LiveConfig configTo)
{
	if(HasData && configTo.publishTimestamp <= Data.publishTimestamp)
	{
		return false;
	}

	return true;
}

public void Reset()
{
	// Clears the held live config by passing null to Set.
	Set(null);
}

void CheckDebugMessages()
{
	// Reads through the shared Config.LiveHandle and Config.LiveConfig rather than this instance's
	// fields, and does nothing until both data and a session exist.
	if (Config.LiveHandle.HasData && Session.Instance != null)
	{
		// Server time is cast to ulong so it compares directly with the unsigned message start and
		// end times.
		ulong currentTime = (ulong) ServerTime.Instance.GetCurrentTimeLong();

		foreach(var debugMessage in Config.LiveConfig.debugMessages)
		{
			bool debugMode = false;

			if(debugMode)
			{
				// Show message if start time has elapsed and only if it's still running.
				if(currentTime < debugMessage.startTime)
				{
					continue;
				}
				else if(currentTime > debugMessage.startTime && currentTime < debugMessage.endTime)
				{
					Session.Instance.Notifications.AddDebugMessage(debugMessage);
				}
			}
		}
	}
}

#endregion // Public methods - General

#region Public methods - Bundles

/// <summary>
/// Returns the first bundle, in config order, that passes every display check, or null when none
/// does.
/// </summary>
public TimeLimitedBundle GetBundleToShowOnHud(GameConfig gameConfig, bool debugMode = false)
{
	TimeLimitedBundle foundBundle = null;

	List<TimeLimitedBundle> blist = GetBundlesToShow (gameConfig, debugMode);
	if (blist != null) {
		foundBundle = blist.FirstOrDefault ();
	}
	return foundBundle;
}

/// <summary>
/// Filters Data.timeLimitedBundles in config order through ShouldBundleBeDisplayed and builds a new
/// list on each call. Data must already be held.
/// </summary>
public List<TimeLimitedBundle> GetBundlesToShow(GameConfig gameConfig, bool debugMode = false)
{
	return Data.timeLimitedBundles.Where((TimeLimitedBundle bundle) =>
	{
		return ShouldBundleBeDisplayed(bundle, gameConfig, debugMode);
	}).ToList();
}

/// <summary>
/// Builds the profile stat key that counts purchases of a bundle: id "spring" gives
/// "buy-timed-bundle-spring". A null bundle gives null.
/// </summary>
public static string GetTimeLimitedBundleStatName(TimeLimitedBundle bundle)
{
	if(bundle == null)
		return null;

	string statName = "buy-timed-bundle-" + bundle.id;
	return statName;
}

public int GetNumTimeLimitedBundlePurchases(TimeLimitedBundle bundle, GameConfig gameConfig)
{
	string statName = GetTimeLimitedBundleStatName(bundle);
	// The count comes from the signed-in profile's stats and is cast to int, so a session with a
	// profile must exist.
	int statCount = (int) Session.Instance.Profile.Stats.GetStat(statName);

	Yodo1.Utils.DebugColorG("LiveConfig --------- GetNumTimeLimitedBundlePurchases: statName=" + statName + ",statCount=" + statCount + ",bundle_id=" + bundle.id);

	return statCount;
}

/// <summary>
/// Purchases left under the limit: limit 3 with 1 bought gives 2, and 3 or more bought gives 0. A
/// limit of 0 or less also gives 0, even though it imposes no cap on buying.
/// </summary>
public int GetNumTimeLimitedBundlePurchasesRemaining(TimeLimitedBundle bundle, GameConfig gameConfig)
{
	if(bundle.numberOfPurchasesAllowed > 0)
	{
		int purchaseCount = GetNumTimeLimitedBundlePurchases(bundle, gameConfig);
		if(purchaseCount < bundle.numberOfPurchasesAllowed)
		{
			return bundle.numberOfPurchasesAllowed - purchaseCount;
		}
	}

	return 0;
}

/// <summary>
/// A non-positive numberOfPurchasesAllowed means no cap. Otherwise buying is allowed while
/// purchases stay below it: limit 2 with 2 bought gives false.
/// </summary>
public bool AllowedToPurchaseTimeLimitedBundleFromCount(TimeLimitedBundle bundle, GameConfig gameConfig)
{
	if(bundle.numberOfPurchasesAllowed > 0)
	{
		int purchaseCount = GetNumTimeLimitedBundlePurchases(bundle, gameConfig);
		if(purchaseCount >= bundle.numberOfPurchasesAllowed)
		{
			return false;
		}
	}

	return true;
}

/// <summary>
/// An exact code match returns that entry's flag at once; otherwise the "row" entry's flag applies
/// (the last one wins), or false without one. With [row:true, de:false], "DE " gives false and "fr"
/// gives true.
/// </summary>
public static bool CountryValid(string locale, CountryState[] countries)
{
	// A null or empty country list places no restriction on locale.
	if(countries == null || countries.Length == 0)
		return true;

	if(!string.IsNullOrEmpty(locale))
		locale = locale.ToLower().Trim();

	bool bUseDefaultForRow = false;
	for(int i = 0; i < countries.Length; ++i)
	{
		CountryState country = countries[i];
		// Codes are lowercased and trimmed before comparison. A null or empty locale matches no
		// entry and falls through to the "row" default.
		if(country != null && !string.IsNullOrEmpty(country.code) && country.code.ToLower().Trim() == locale)
			return country.enabled;

		// The "row" code is compared as written, without lowercasing or trimming.
		if(country != null && country.code == "row")
		{
			bUseDefaultForRow = country.enabled;
		}
	}

	return bUseDefaultForRow;
}

public bool ShouldBundleBeDisplayed(TimeLimitedBundle bundle, GameConfig gameConfig, bool debugMode = false)
{
	if(bundle == null)
	{
		return false;
	}

	// In debug mode only the status check applies, and ready bundles show too. All locale,
	// requirement, purchase and time checks are skipped.
	if(debugMode)
	{
		return bundle.liveStatus == LiveStatus.live || bundle.liveStatus == LiveStatus.ready;
	}
	else if(bundle.liveStatus != LiveStatus.live)
	{
		return false;
	}

	// Check we have the info we need
	if(string.IsNullOrEmpty(bundle.bundle))
	{
		return false;
	}
	if(gameConfig == null)
	{
		return false;
	}
	// The device locale is mapped to a country-style code and checked against the bundle's country
	// list.
	string locale = LocaleKeyMap.GetLocaleCode(LocaleKeyMap.GetLocale());
	if(!CountryValid(locale, bundle.countries))
	{
		return false;
	}

	// Check someone isn't accidentally incorrectly / unnecessarily setting the ab test group value
	if(!string.IsNullOrEmpty(bundle.abTestGroup) && bundle.abTestGroup != gameConfig.globals.abTestTrackerGroup4)
	{
		return false;
	}

	// go through the list of platform requirements and if any of them eval to true, then show the bundle
	bool bValidPlatform = PassesAnyRequirement(gameConfig, bundle.platformRequirements);
	// At least one platform requirement must pass. A null list passes, but an empty array fails
	// (see PassesAnyRequirement).
	if(!bValidPlatform)
		return false;

	// Meets time and requirements?
	InAppPurchaseBundle iapBundle = gameConfig.GetInAppPurchaseBundleById(bundle.bundle);
	// The bundle field holds the id of an in-app purchase bundle, and an id that is not in the
	// game config hides the bundle.
	if(iapBundle == null)
	{
		return false;
	}

	bool bValidRequirement = Requirements.Eval(iapBundle.requirement);
	if(!bValidRequirement)
		return false;

	if(!AllowedToPurchaseTimeLimitedBundleFromCount(bundle, gameConfig))
	{
		return false;
	}

	// The window is start-inclusive and end-exclusive: with start 1000 and end 2000, time 1000
	// shows the bundle and time 2000 does not.
	ulong currentTime = (ulong) ServerTime.Instance.GetCurrentTimeLong();
	bool bInTimeWindow = currentTime >= bundle.startTime && currentTime < bundle.endTime;
	if(!bInTimeWindow)
		return false;

	return true;
}


/// <summary>
/// Produces a short status tag: " &lt;F" means not started, " &lt;P" means ended and " &lt;" means
/// in window. A purchase limit appends "count/limit", preceded by "-" only after F or P. For 1 of 3
/// bought, this gives " &lt;1/3&gt;" in window or " &lt;F-1/3&gt;" before the start; with no limit
/// it gives " &lt;&gt;".
/// </summary>
public string BuildDebugString(TimeLimitedBundle bundle, ulong currentTime, GameConfig gameConfig)
{
	string debugString = " <";
	bool startedOrTooMany = true;

	if(currentTime < bundle.startTime)
	{
		debugString = " <F";
		startedOrTooMany = false;
	}
	else if(currentTime >= bundle.endTime)
	{
		debugString = " <P";
		startedOrTooMany = false;
	}

	if(bundle.numberOfPurchasesAllowed > 0)
	{
		debugString = debugString + (!startedOrTooMany ? "-" : string.Empty) + GetNumTimeLimitedBundlePurchases(bundle, gameConfig) + "/" + bundle.numberOfPurchasesAllowed + ">";
	}
	else
	{
		debugString += ">";
	}

	return debugString;
}

/// <summary>
/// Requires both the feature flag and a configured bundle dialog in the shared UI config.
/// </summary>
public static bool TimeLimitedBundlesEnabled
{
	get
	{
		if(ClientFeatureFlags.IsFeatureEnabled(ClientFeatureFlags.ClientFeatureType.TimeLimitedBundles) &&
				Config.Shared.uiConfig.timeLimitedBundleDialog != null)
		{
			return true;
		}
		return false;
	}
}

/// <summary>
/// Always false, so the points-event lookups below pass non-debug mode.
/// </summary>
public static bool DebugTimeLimitedBundles
{
	get
	{
		return false;
	}
}

public void DebugPushTimeLimitedBundle(InAppPurchaseBundle iapBundle, bool useBundleDialogImage, bool useShopImage)
{
}

public void DebugPushTimeLimitedChest(ShopChestItem shopChest, bool onSale)
{
}

#endregion // Public methods - Bundles

#region PointsEvents, Leaderboards

/// <summary>
/// Prefers the first event inside its event window and falls back to the first inside its visible
/// window. Either way it returns null when there is none.
/// </summary>
private PointsEvent GetCurrentPointsEvent()
{
	PointsEvent pointsEvent = GetCurrentPointsEvent(true, DebugPointsEvents);
	if(pointsEvent == null)
	{
		pointsEvent = GetCurrentPointsEvent(false, DebugPointsEvents);
	}
	return pointsEvent;
}

/// <summary>
/// Narrows the current event to one that is running for this player, so a maxed prestigeable
/// totaliser without a leaderboard yields null.
/// </summary>
public PointsEvent GetCurrentRunningPointsEvent()
{
	PointsEvent currentEvent = GetCurrentPointsEvent();
	if(!IsRunningForUser(currentEvent))
	{
		// for now, null will mean there is no running event for the player (also covers case where null passed in)
		return null;
	}
	return currentEvent;
}

public PointsEvent GetCurrentVisiblePointsEvent()
{
	PointsEvent currentEvent = GetCurrentPointsEvent();

	bool visible = IsVisible(currentEvent);
	if(!visible)
	{
		// for now, null will mean there is no visible event for the player (also covers case where null passed in)
		return null;
	}
	return currentEvent;
}

public PointsEventType GetCurrentEventType()
{
	PointsEvent currentEvent = GetCurrentPointsEvent();
	return currentEvent.eventType;
}

/// <summary>
/// Returns the first event, in config order, that is live and whose event window contains the given
/// millisecond timestamp.
/// </summary>
public PointsEvent GetRunningPointsEventAt(ulong timestampMilliseconds)
{
	return Data.pointsEvents.FirstOrDefault((PointsEvent pointsEvent) =>
	{
		return ShouldShowEventAt(pointsEvent, true, DebugPointsEvents, timestampMilliseconds);
	});
}

public PointsEvent GetRunningPointsEventAt(System.DateTime timestamp)
{
	return Data.pointsEvents.FirstOrDefault((PointsEvent pointsEvent) =>
	{
		// The DateTime is converted to Unix milliseconds and then checked in the same way as the
		// ulong overload.
		return ShouldShowEventAt(pointsEvent, true, DebugPointsEvents, (ulong) DateUtils.DateTimeToUnixMs(timestamp));
	});
}

PointsEvent GetCurrentPointsEvent(bool mustBeRunning, bool debugMode = false)
{
	List<PointsEvent> shown = GetPointsEventsToShow(mustBeRunning, debugMode);
	if(shown != null && shown.Count > 0)
	{
		return shown[0];
	}

	return null;
}

List<PointsEvent> GetPointsEventsToShow(bool mustBeRunning, bool debugMode = false)
{
	return Data.pointsEvents.Where((PointsEvent bundle) =>
	{
		return ShouldLeaderboardEventBeDisplayed(bundle, mustBeRunning, debugMode);
	}).ToList();
}

/// <summary>
/// Rewards are ordered by descending points. The loop takes each adjacent pair (next = i, previous
/// = i+1) and stops at the first pair where previous &lt;= points &lt;= next; the last reward pairs
/// with a fresh TotaliserReward as its floor. With [300, 200, 100] and 150 points, it stops at next
/// 200, previous 100. Fewer than two rewards leave both outputs null.
/// </summary>
public void FindPreviousAndCurrentRewards(int currentPoints, out TotaliserReward previousReward, out TotaliserReward nextReward)
{
	previousReward = null;
	nextReward = null;

	TotaliserReward[] rewards = GetTotaliserRewards();
	if(rewards != null && rewards.Length > 1)
	{
		// The rewards are in descending order so search through the list and find:
		// 1) the lowest reward we have passed as next
		// 2) the next highest as previous
		for(int i = 0; i < rewards.Length; ++i)
		{
			nextReward = rewards[i];
			if(i < rewards.Length - 1)
				previousReward = rewards[i + 1];
			else
				previousReward = new TotaliserReward();

			int currentEventRewardPoints = nextReward.eventPointsRequired;
			int nextEventRewardPoints = previousReward.eventPointsRequired;
			if(currentPoints >= nextEventRewardPoints && currentPoints <= currentEventRewardPoints)
				break;
		}
	}
}

TotaliserReward[] GetTotaliserRewards()
{
	// Uses the visible-window event, so rewards stay available before the event starts and after
	// it ends.
	PointsEvent pointsEvent = GetCurrentPointsEvent(false, DebugPointsEvents);  // need the rewards irrespective of if the event is running

	return pointsEvent == null ? null : pointsEvent.totaliserRewards;
}

public TotaliserReward GetHighestTotaliserReward()
{
	PointsEvent pointsEvent = GetCurrentPointsEvent(true, DebugPointsEvents);

	// Index 0 is the largest reward because the list is in descending order. It is taken only from
	// a running event.
	return pointsEvent == null || pointsEvent.totaliserRewards.Length <= 0 ? null : pointsEvent.totaliserRewards[0];
}

public bool ShouldLeaderboardEventBeDisplayed(PointsEvent pointsEvent, bool mustBeRunning, bool debugMode = false)
{
	ulong currentTime = (ulong) ServerTime.Instance.GetCurrentTimeLong();
	return ShouldShowEventAt(pointsEvent, mustBeRunning, debugMode, currentTime);
}

/*
 *
 * A points event is running when it's between the start and end times, and if it has a leaderboard the player is
 * participating - i.e. they have activity in the event and they've achieved the defined requirements.
 *
 * Points events based on the Totaliser don't have leaderboards and so the player is always deemed to be participating
 * if they've met the requirements, and if they currently haven't maxed it out.
 *
 */

private static bool ShouldShowEventAt(PointsEvent pointsEvent, bool mustBeRunning, bool debugMode, ulong timeStamp)
{
	if(pointsEvent == null)
	{
		return false;
	}

	if(debugMode)
	{
		return pointsEvent.liveStatus == LiveStatus.live || pointsEvent.liveStatus == LiveStatus.ready;
	}
	else if(pointsEvent.liveStatus != LiveStatus.live)
	{
		return false;
	}

	// check start and end times meet requirements
	bool bStartAndEndTimesValid = true;
	// mustBeRunning selects the event window; otherwise the wider visible window applies. Both
	// windows are start-inclusive and end-exclusive.
	if(mustBeRunning)
	{
		bStartAndEndTimesValid = timeStamp >= pointsEvent.eventStartTime && timeStamp < pointsEvent.eventEndTime;
	}
	else
	{
		bStartAndEndTimesValid = timeStamp >= pointsEvent.visibleStartTime && timeStamp < pointsEvent.visibleEndTime;
	}

	return bStartAndEndTimesValid;
}

/// <summary>
/// Checks only the visible window; live status is not consulted.
/// </summary>
public bool IsVisible(PointsEvent pointsEvent)
{
	if(pointsEvent == null)
	{
		return false;
	}

	ulong currentTime = (ulong) ServerTime.Instance.GetCurrentTimeLong();

	bool bStartAndEndTimesValid = currentTime >= pointsEvent.visibleStartTime && currentTime < pointsEvent.visibleEndTime;

	return bStartAndEndTimesValid;
}

/// <summary>
/// Checks only the event window; live status is not consulted.
/// </summary>
public bool IsRunning(PointsEvent pointsEvent)
{
	if(pointsEvent == null)
	{
		return false;
	}

	ulong currentTime = (ulong) ServerTime.Instance.GetCurrentTimeLong();

	bool bStartAndEndTimesValid = currentTime >= pointsEvent.eventStartTime && currentTime < pointsEvent.eventEndTime;

	return bStartAndEndTimesValid;
}

public bool IsRunningForUser(PointsEvent pointsEvent)
{
	bool isRunning = IsRunning(pointsEvent);
	if(isRunning)
	{
		// Points event is running in terms of  start and end times, but
		// if the event has no leaderboard shown, nor a prestigeable event,
		// then the user may have completed the event - so check for this.
		if(!LiveConfigUtils.HasLeaderboard(pointsEvent) && IsPrestigeableEvent(pointsEvent))
		{
			isRunning = !HasPlayerMaxedTotaliser(pointsEvent);
		}
	}

	return isRunning;
}

/// <summary>
/// Over from eventEndTime onward. A null event gives false.
/// </summary>
public bool IsEventOver(PointsEvent pointsEvent)
{
	if(pointsEvent == null)
	{
		return false;
	}

	ulong currentTime = (ulong) ServerTime.Instance.GetCurrentTimeLong();

	bool bEventEnded = currentTime >= pointsEvent.eventEndTime;

	return bEventEnded;
}

public bool IsEventFinishedForUser(PointsEvent pointsEvent)
{
	if(pointsEvent == null)
	{
		return false;
	}

	bool eventEnded = IsEventOver(pointsEvent);
	// An event can finish early for a player: a prestigeable event with no leaderboard finishes
	// once the totaliser is maxed.
	if(!eventEnded && !LiveConfigUtils.HasLeaderboard(pointsEvent) && IsPrestigeableEvent(pointsEvent))
	{
		eventEnded = HasPlayerMaxedTotaliser(pointsEvent);
	}
	return eventEnded;
}

public bool ShouldShowLeaderboardsAfterEvent(PointsEvent pointsEvent)
{
	// Totaliser alliance events keep their results view even though they have no leaderboard.
	return LiveConfigUtils.HasLeaderboard(pointsEvent) || (pointsEvent.eventType == PointsEventType.totaliserAlliance);
}

/// <summary>
/// A linear search that returns the first event whose id matches. It returns null when there are no
/// events or no match.
/// </summary>
public PointsEvent GetPointsEventById(string id)
{
	if(Data.pointsEvents != null)
	{
		for(int i = 0; i < Data.pointsEvents.Length; i++)
		{
			if(Data.pointsEvents[i].id == id)
			{
				return Data.pointsEvents[i];
			}
		}
	}
	return null;
}

bool IsPrestigeableEvent(PointsEvent pointsEvent)
{
	// Any nonzero maxEventRunThroughs, negative values included, marks an event as prestigeable.
	return pointsEvent != null && pointsEvent.maxEventRunThroughs != 0;
}


public bool HasPlayerMaxedTotaliser(PointsEvent pointsEvent)
{
	int points = 0;
	// Without a profile, the points count as 0 when the helper checks whether the totaliser is
	// maxed.
	if (Session.HasProfile)
	{
		points = Session.Instance.Profile.EventPoints.eventPoints;
	}
	return LiveConfigUtils.IsTotaliserMaxedWithPoints(pointsEvent, points);
}

/// <summary>
/// Gives " &lt;FV&gt;" before the visible start, " &lt;FS&gt;" when visible but before the event
/// start, and " &lt;PS&gt;" from the event end onward. Any other time gives " &lt;&gt;".
/// </summary>
public string BuildPointsEventDebugString(PointsEvent pointsEvent, ulong currentTime)
{
	string debugString = " <";

	if(currentTime < pointsEvent.visibleStartTime)
	{
		debugString = " <FV";
	}
	else if(currentTime < pointsEvent.eventStartTime)
	{
		debugString = " <FS";
	}
	else if(currentTime >= pointsEvent.eventEndTime)
	{
		debugString = " <PS";
	}
	else if(currentTime < pointsEvent.visibleStartTime)
	{
		debugString = " <PV";
	}

	debugString += ">";

	return debugString;
}

public bool ShouldShowFullDialog(PointsEvent pointsEvent)
{
	// MeetsRequirements can append an alliance requirement to the event, so this call may change
	// the event's data in place.
	if(!Config.LiveHandle.MeetsRequirements(pointsEvent))
	{
		return false;
	}

	// After requirements pass, the full dialog shows while the event is running for the player, or
	// once it is finished for them if a leaderboard view applies.
	if((Config.LiveHandle.IsEventFinishedForUser(pointsEvent) && Config.LiveHandle.ShouldShowLeaderboardsAfterEvent(pointsEvent)) ||
			Config.LiveHandle.IsRunningForUser(pointsEvent))
	{
		return true;
	}

	return false;
}

public bool CanShowLeaderBoardWhenEventFinished(PointsEvent pointsEvent)
{
	return Config.LiveHandle.IsEventFinishedForUser(pointsEvent) && Config.LiveHandle.ShouldShowLeaderboardsAfterEvent(pointsEvent);
}


#region Requirements

public bool MeetsRequirements(PointsEvent pointsEvent)
{
	if(pointsEvent == null)
	{
		return false;
	}

	// Passing the array by ref lets an alliance requirement be appended to the live config data.
	// Later calls then find that requirement and add nothing more.
	ModifyRequirementsIfNeeded(ref pointsEvent.participationRequirements, pointsEvent.eventType);

	return PassesRequirements(Config.Shared, pointsEvent.participationRequirements);
}

private void ModifyRequirementsIfNeeded(ref string[] requirements, PointsEventType pointsEventType)
{
	if (pointsEventType == PointsEventType.totaliserAlliance)
	{
		// An alliance event is treated as already covered when any of its requirements is a
		// profile requirement with hasAlliance set to yes.
		bool allianceRequirementFound = requirements.Any((string requirementId) =>
		{
			ProfileRequirement profileReq = Config.Shared.GetRequirementById(requirementId) as ProfileRequirement;
			return !(profileReq == null) && profileReq.hasAlliance == BooleanOrDontCare.yes;
		});

		if (!allianceRequirementFound)
		{
			ProfileRequirement allianceReq = Config.GameHandle.GetOrCreateInAllianceRequirement();
	
			ArrayUtils.AddToArray(ref requirements, allianceReq.id);
		}
	}
}



/// <summary>
/// A null list passes. An empty array fails, because Any over no elements is false, and an unknown
/// requirement id counts as failing.
/// </summary>
private bool PassesAnyRequirement(GameConfig gameConfig, string[] requirements)
{
	return requirements == null || requirements.Any((string reqName) =>
	{
		RequirementTemplate req = gameConfig.GetRequirementById(reqName);
		return req != null && Requirements.Eval(req);
	});
}

/// <summary>
/// Every requirement must pass. A null list or an empty array passes, and an unknown id fails.
/// </summary>
private bool PassesRequirements(GameConfig gameConfig, string[] requirements)
{
	return requirements == null || requirements.All((string reqName) =>
	{
		RequirementTemplate req = gameConfig.GetRequirementById(reqName);
		return req != null && Requirements.Eval(req);
	});
}

#endregion // Requirements

public string GetCurrentPointsName()
{
	// "default-event-points" is kept when there is no current event or it has no points visual.
	string currentPointsName = "default-event-points";
	PointsEvent currentEvent = Config.LiveHandle.GetCurrentPointsEvent();

	if(currentEvent != null)
	{
		ResourceVisual visual = currentEvent.pointsVisual;
		if(visual != null && visual != null)
		{
			currentPointsName = visual.name;
		}
	}

	return currentPointsName;
}

public static bool PointsEventsEnabled
{
	get
	{
		// Controlled only by the points-events client feature flag.
		if(ClientFeatureFlags.IsFeatureEnabled(ClientFeatureFlags.ClientFeatureType.PointsEvents))
		{
			return true;
		}
		return false;
	}
}

public static bool DebugPointsEvents
{
	get
	{
		return false;
	}
}

#endregion // PointsEvents, Leaderboards

#region TimeLimitedChests

/// <summary>
/// Filters Data.timeLimitedChests in config order through ShouldChestBeDisplayed.
/// </summary>
public List<TimeLimitedChest> GetChestsToShow(GameConfig gameConfig, bool debugMode = false)
{
	return Data.timeLimitedChests.Where((TimeLimitedChest chest) =>
	{
		return ShouldChestBeDisplayed(chest, gameConfig, debugMode);
	}).ToList();
}

/// <summary>
/// Unlike bundles, chests have no locale, platform-list or purchase-count checks; only the shop
/// chest's show requirements and the time window apply.
/// </summary>
public bool ShouldChestBeDisplayed(TimeLimitedChest chest, GameConfig gameConfig, bool debugMode = false)
{
	if(chest == null)
	{
		return false;
	}

	if(debugMode)
	{
		return chest.liveStatus == LiveStatus.live || chest.liveStatus == LiveStatus.ready;
	}
	else if(chest.liveStatus != LiveStatus.live)
	{
		return false;
	}

	// Check we have the info we need
	if(gameConfig == null)
	{
		return false;
	}

	// check the chest's show requirements
	bool validPlatform = Requirements.Eval(chest.shopChest.showRequirements);
	if(!validPlatform)
		return false;

	ulong currentTime = (ulong) ServerTime.Instance.GetCurrentTimeLong();
	// This uses the same start-inclusive, end-exclusive window as the bundles.
	bool inTimeWindow = currentTime >= chest.startTime && currentTime < chest.endTime;
	if(!inTimeWindow)
		return false;

	return true;
}

public static bool TimeLimitedChestsEnabled
{
	get
	{
		if(ClientFeatureFlags.IsFeatureEnabled(ClientFeatureFlags.ClientFeatureType.TimeLimitedChests))
		{
			return true;
		}
		return false;
	}
}
#endregion // TimeLimitedChests

#region General

/// <summary>
/// A null array gives default(T), and so does an empty one, through FirstOrDefault. Unity's integer
/// Random.Range excludes its maximum, so the index falls in 0 to length-1.
/// </summary>
public static T RandomElement<T>(params T[] array)
{
	if(array == null)
	{
		return default(T);
	}

	int numElems = array.Length;
	if(numElems > 1)
	{
		int index = UnityEngine.Random.Range(0, numElems);
		return array[index];
	}

	return array.FirstOrDefault();
}

#endregion // General
}
