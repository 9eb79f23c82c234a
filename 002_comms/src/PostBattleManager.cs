/*
 * Decides which post-battle UI follows a finished battle and builds replays from it. Show chooses
 * between the plain results screen and the points-event screen, and on points-event battles it may
 * also queue an event dialog first. GetReplaySetup and GetBattleResultTo both read the battle's
 * InputRecorder into a fresh BattleResultTO, which Replay and ShareReplay then pass on. A replay's
 * cancel callback leads back into Show or the XP dialog, so cancelling a replay returns to the
 * same results flow. State comes from components found on the given TileWorld and from the global
 * Session and Config handles.
 */
using System;
using com.torvinex.wolf.config;
using com.torvinex.wolf.liveconfig;
using comms;
using com.torvinex.wolf.model;
using UnityEngine;

public static class PostBattleManager
{
    /// <summary>
    /// Does nothing for a null world or for a world without a BattleDirector.
    /// </summary>
    public static void Show(TileWorld world)
    {
        if (world != null)
        {
            BattleDirector director = world.FindComponent<BattleDirector>();
            if (director != null)
            {
                // The event screen is considered only when the battle is a points-event battle,
                // points events are switched on in live config and an event is currently visible;
                // any other case falls back to the plain results screen.
                if (director.Setup.GetBattleType() == BattleType.POINTSEVENT 
                    && LiveConfigHandle.PointsEventsEnabled 
                    && Config.LiveHandle.GetCurrentVisiblePointsEvent() != null)
                {
                    // Runs before either screen is chosen, and may queue the event dialog on the
                    // session's canvas queue.
                    ShouldQueuePointsEventDialog(director);

                    var pointsGained = director.GetEventPointsOrPotentialEventPoints(true);
                    // Checks whether the totaliser was already full before this battle by taking
                    // this battle's points back off the profile total. For example, 900 profile
                    // points with 150 from this battle checks 750. A full totaliser leads to the
                    // plain screen, otherwise the event screen.
                    var isAtMaxBeforeBattle = LiveConfigUtils.IsTotaliserMaxedWithPoints(Config.LiveHandle.GetCurrentVisiblePointsEvent(), 
                                                                                         Session.Instance.Profile.EventPoints.eventPoints - pointsGained); 
                    if (isAtMaxBeforeBattle)
                    {
                        PostBattleScreen.Show(world);    
                    }
                    else
                    {
                        PostEventBattleScreen.Show(world);
                    }
                }
                else
                {
                    PostBattleScreen.Show(world);
                }
            }
        }
    }

    /// <summary>
    /// The Conditional attribute makes the compiler drop calls to this method wherever UNITY_EDITOR
    /// is not defined, so results are only reported in editor builds.
    /// </summary>
    [System.Diagnostics.Conditional ("UNITY_EDITOR")]
    public static void ReportResult(TileWorld World)
    {
        var battleDirector = World.FindComponent<BattleDirector>();
        // Battles run by a tutorial script and battles the user retreated from are not reported.
        if (World.Setup != null && !World.Setup.HasTutorialScript() && !battleDirector.UserRetreated)
        {
            var result = new BattleResultTO();
            World.FindComponent<InputRecorder>().PopulateToTO(result);
            BattleValidator.ReportResult(result, World.Setup);
        }
    }

    public static void Replay(TileWorld world)
    {
        // Without an InputRecorder no setup is built and no scene change happens.
        var setup = GetReplaySetup(world);
        if (setup != null)
        {
            Session.Instance.Scenes.GoToWorldSetup(setup, null, null);
        }
    }

    /// <summary>
    /// Returns null when the world has no InputRecorder. Otherwise it returns a ReplayWorldSetup
    /// built from the world's layout, the recorded input and, when available, the defender's troop
    /// levels.
    /// </summary>
    public static ReplayWorldSetup GetReplaySetup(TileWorld world)
    {
        InputRecorder recorder = world.FindComponent<InputRecorder>();
        if (recorder != null)
        {
            BattleResultTO result = new BattleResultTO();
            recorder.PopulateToTO(result);

            // Stays null unless the defender, its profile and its troops all exist.
            TroopLevelsTO troopLevelsTO = null;
            if (world.Setup.Defender != null
                && world.Setup.Defender.Profile != null
                && world.Setup.Defender.Profile.Troops != null)
            {
                troopLevelsTO = world.Setup.Defender.Profile.Troops.PopulateToTroopTO();
            }

            var setup = new ReplayWorldSetup(world.Setup.Layout, result, troopLevelsTO);
            setup.CanShare = world.Setup.CanShareReplay();

            // Replaying a replay copies the existing replay setup onto the new one through CopyTo.
            // Only a first replay of a live battle gets the immediate-replay flag and the cancel
            // callback below.
            if (world.Setup is ReplayWorldSetup)
            {
                (world.Setup as ReplayWorldSetup).CopyTo(setup);
            }
            else
            {
                if (world.Setup is PVPWorldSetup)
                {
                    // PVP battles carry their battle type into the replay.
                    setup.battleType = (world.Setup as PVPWorldSetup).battleType;
                }
                setup.ImmediateReplay = true;
                var finalWorld = world;
                // On cancel, the finished battle world is made primary again. The user then goes
                // to the XP dialog if they attacked and the battle gave XP, otherwise back through
                // Show to the results screens.
                setup.CancelledReplayOverride = () =>
                {
                    var battleDirector = world.FindComponent<BattleDirector>();

                    TileWorld.Primary = world;
                    if (battleDirector != null && battleDirector.UserOnAttack && world.BattleGaveXP())
                    {
                        PostBattleXPDialog.Show(finalWorld);
                    }
                    else
                    {
                        PostBattleManager.Show(finalWorld);
                    }
                };
            }

            return setup;
        }

        return null;
    }

    public static void ShowPostBattleXpSequenceOrGoHome(TileWorld world)
    {
        var battleDirector = world.FindComponent<BattleDirector>();
        // The XP dialog needs all four conditions: a director, the user on attack, an original
        // battle or replay setup, and XP actually awarded by the battle.
        if (battleDirector != null
            && battleDirector.UserOnAttack
            && world.Setup.IsOriginalBattleOrReplay()
            && world.BattleGaveXP())
        {
            PostBattleXPDialog.Show(world);
        }
        else
        {
            // The fallback ends the session of TileWorld.Primary, not of the world argument.
            TileWorld.Primary.WorldSession.OnEndOfSession();
        }
    }

    /// <summary>
    /// Queues the points-event dialog in every case except two: when there is no profile or
    /// event-points record, or when the user won and the check below skips it. A lost battle always
    /// queues it once a profile exists.
    /// </summary>
    public static void ShouldQueuePointsEventDialog(BattleDirector director)
    {
        UserEventPoints profileEventPoints = null;
        if (Session.HasProfile && Session.Instance.Profile.EventPoints != null)
        {
            profileEventPoints = Session.Instance.Profile.EventPoints;
        }
        else
        {
            return;
        }

        if (director.UserWon)
        {
            var pointsEarnedBeforeBattle = profileEventPoints.TotaliserEventPointsToDisplay;
            var battleEventPoints = director.GetEventPointsOrPotentialEventPoints(true);
            // Takes this battle's points off the displayed totaliser to get the pre-battle total.
            var userPointsBeforeRemovingFromProfile = pointsEarnedBeforeBattle - battleEventPoints;

            TotaliserReward lastRewardBeforeRemovingPoints;
            TotaliserReward currentRewardBeforeRemovingPoints;

            var removeFromEventPoints = profileEventPoints.GetAmountToRemoveFromEventPoints(profileEventPoints.prestigeLevel);

            // The reward lookup uses the pre-battle total less the prestige removal amount.
            Config.LiveHandle.FindPreviousAndCurrentRewards(userPointsBeforeRemovingFromProfile - removeFromEventPoints, out lastRewardBeforeRemovingPoints, out currentRewardBeforeRemovingPoints);

            // Skips the dialog when both rewards are found and the displayed total exceeds the
            // current reward's required points plus the removal amount. For example, displayed
            // 1200, battle 200 and removal 0 look up at 1000; a current reward needing 1100 gives
            // 1200 > 1100, so nothing is queued.
            if (lastRewardBeforeRemovingPoints != null 
                && currentRewardBeforeRemovingPoints != null 
                && pointsEarnedBeforeBattle > currentRewardBeforeRemovingPoints.eventPointsRequired + removeFromEventPoints)
            {
                return;
            }   
        }

        // The queued callback reads the visible event when it runs, not when it is queued.
        Session.Instance.Queues.QueueCanvas((hud) =>
        {
            PointsEventCanvasButton.ShowEventDialog(Config.LiveHandle.GetCurrentVisiblePointsEvent());
        }, "ShowEventDialog", SessionCallbackQueues.CanvasPriority.Standard);

    }

    /// <summary>
    /// Same recorder-to-result step as GetReplaySetup, returning null without a recorder.
    /// </summary>
    public static BattleResultTO GetBattleResultTo(TileWorld world)
    {
        InputRecorder recorder = world.FindComponent<InputRecorder>();
        if (recorder != null)
        {
            BattleResultTO result = new BattleResultTO();
            recorder.PopulateToTO(result);
            return result;
        }

        return null;
    }

    public static void ShareReplay(TileWorld world, Action<bool> OnEnded = null)
    {
        var result = GetBattleResultTo(world);

        // A world without a recorder hands null to CanShareReplay. OnEnded is only passed on when
        // sharing actually starts.
        if (SendChatCommand.CanShareReplay(result))
        {
            SendChatCommand.StartShareReplay(result, OnEnded);
        }
    }
}
