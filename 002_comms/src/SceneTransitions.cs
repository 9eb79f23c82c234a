using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using comms;

using Object = UnityEngine.Object;


/// <summary>
/// This is an old systemd for scene changes. Centralized travel logic is good, and a nice time to
/// add information on  a new target while the coroutine is still in progress. However,
/// -avoiding archicture dependance on Unity; 
/// -a wider range of resourceload/subsceneload times; 
/// -a need for 'contained' scene changes ('Dev Panel Scene'); 
/// -a very particular ordering of gameplay in asset logic in transitions
/// ... a lot of the nuance that was required for this thing has become difficult to manage
/// However, there are a lot of patches/nuances added here to account for current failures
/// so would need some care and treatment in an adjusted architecture. Approach should be accept a clean app re-evlauation
/// and simply freeze the scene and touch controls (gameplay) for the loading period. Stop the transition coroutine if it is running
/// and begin again with a new Transition.Modal and a shinny new scene flight plan (prob do not even reference the old). Need to handle to edge 
/// cases for device back explicitly. At that point could use a Flight plan container array, maybe we need to offload a world when 
/// leaving the group.
/// 
/// >> Want pausing options. Not being able to pause every coroutine in some centralized way is a big issue for bug fixing
/// </summary>
public class SceneTransitions : MonoBehaviour {
    public bool Travelling { get; private set; }
    /// <summary>
    /// True while a scene load is running or while the loading overlay is still animating.
    /// </summary>
    public bool TravellingOrTransitioning { get { return Travelling || Transition.Transitioning; } }

    private SceneFlightPlan flightPlan = new SceneFlightPlan();

    /// <summary>
    /// allowInactive lets a hidden home world view still count as being at home.
    /// </summary>
    public bool AtHomeLand(bool allowInactive = false) {
        return WorldView.Current
               && (WorldView.Current.gameObject.activeInHierarchy || allowInactive)
               && WorldView.Current.World == Session.Instance.Profile.World;
    }

    public bool AtBattle() {
        return WorldView.Current
            && WorldView.Current.gameObject.activeInHierarchy
            && WorldView.Current.World != null
            && !WorldView.Current.World.Setup.IsPeaceful;
    }

	/// <summary>
	/// A pending defence replay takes priority. Home is only loaded when no replay coroutine
	/// starts.
	/// </summary>
	public Coroutine GoToHomeOrLastAttack() {
		return PlayAttackedReplayIfExists() ?? GoToHomeWorld();
	}

	private Coroutine PlayAttackedReplayIfExists() {
		if (!Session.HasProfile) return null;

        BattleResultTO lastAttackLog = UserProfile.Current.Records.TryGetAutoReplayableDefence();
		return lastAttackLog == null ? null : ReplayAttackCommand.StartUserBeingAttacked(lastAttackLog);
	}

    public AsyncOperation BlankScene() {
        return Application.LoadLevelAsync("Blank");
    }

    public Coroutine GoToHomeWorld(Action onFinished = null) {
        UserProfile Profile = Session.Instance.InitUserProfile();
        return GoToWorld(Profile.World, onFinished);
    }

    /// <summary>
    /// Travel to any world constructable by the supplied setup
    /// </summary>
    public Coroutine GoToWorldSetup(WorldSetup worldSetup, Action onFinished = null, Transition.Lock transition = null) {
        TileWorld world = new TileWorld(worldSetup);
        return GoToWorld(world, onFinished, transition);
    }

    /// <summary>
    /// PrepForTravel stops every running coroutine on this component, so calling this cancels any
    /// load already in progress.
    /// </summary>
    public Coroutine GoToWorld(TileWorld world, Action onFinished = null, Transition.Lock transition = null) {
        AppCrashDetection.MarkAppScreen(world.Setup.ToString());
        
        var flightTo = PrepForTravel(SceneType.TileWorld);
        flightTo.World = world;
 
        return StartCoroutine(LoadWorldTask(world, onFinished, transition));
    }

    /// <summary>
    /// Static, so it outlives this component. The first world load of the session drives the
    /// progress bar and uses the default transition.
    /// </summary>
    private static bool worldLoadedThisSessionYet = false;
	private IEnumerator LoadWorldTask(TileWorld world, Action onFinished = null, Transition.Lock transition = null) {
        // The new world is made primary and paused while context actions run, so those actions see
        // the destination world without it simulating.
        var prevWorld = TileWorld.Primary;
        world.Paused = true;
        TileWorld.Primary = world;

        PreWorldLoadContext context = new PreWorldLoadContext()
        {
            worldType = world.Setup.GetWorldType()
        };

        Logger.InfoCh("actions", "Loading world. Pushing context ", context);
        Session.Instance.Context.PushContext(context);

        // hold off until actions complete
        bool actions = false;
        // Keeps a reference to the current destination. If an action starts another travel,
        // flightPlan.To becomes a new object and this load stops.
        var flightTo = flightPlan.To;
        // At most 100 action sequences run before loading continues. Touch is enabled so the
        // player can interact with each sequence.
        for (int i = 0; i < 100; i++) {
            RootUI.Instance.TouchControlsEnabled = true;
            ActionSequence runningSequence = Session.Instance.Context.ReevaluateContext();

            if (runningSequence != null) {
                Logger.InfoCh("actions", "Waiting for action sequence", i, "of", 100, "to finish");
                while (!runningSequence.Ended)
                    yield return (null);
                RootUI.Instance.TouchControlsEnabled = false;
                Logger.InfoCh("actions", "Action sequence finished, continuing to load world");
                actions = true;
            } else
                break;
        }
        RootUI.Instance.TouchControlsEnabled = false;
        Session.Instance.Context.RemoveContext(context);

        if (actions) {
            if (flightTo != flightPlan.To) {
                Logger.InfoCh("actions", "Load world " + world.Setup + " ran action to load " + flightPlan.To.Type + ". Cancelling previous " + flightTo.Type);
                yield break;
            } else
                Logger.InfoCh("actions", "Load world " + world.Setup + " but some action is running on Preload.");
        }

        // The previous world is restored as primary while the current view departs, then the new
        // world is set again after the fade.
        if (prevWorld != null)
            TileWorld.Primary = prevWorld;

        RootUI.Instance.CloseAllDialogs();

        if (WorldView.Current) {
            WorldView.Current.ShuttleShouldDepart = true;
            if (world.Setup is CampaignWorldSetup) {
                CampaignWorldSetup campaignSetup = world.Setup as CampaignWorldSetup;
                // When the user is defending in a campaign, the shuttle stays and does not depart.
                if (campaignSetup.Campaign != null && campaignSetup.Campaign.userIsDefender)
                    WorldView.Current.ShuttleShouldDepart = false;
            }
        }

        if (WorldView.Current)
            yield return StartCoroutine(DepartFromCurrentScene());

        if (transition == null)
            transition = Transition.Show(worldLoadedThisSessionYet ? TransitionType.WorldSceneOutside : TransitionType.Default);

        yield return null; // to apply the transition begin
        // Scene work waits until the overlay has fully faded in, so it stays hidden behind the
        // overlay.
        while (Transition.State == TranstionState.FadingIn) {
            yield return null;
        }

        string analyticname = "world-" + world.Setup.GetType();
        com.torvinex.profiler.LoadTimeProfiler.StartAnalyticRecord(analyticname);

        TileWorld.Primary = world;
        if (WorldView.Current)
            WorldView.Current.DestroyBackground();

        yield return null;

        yield return StartCoroutine(UnloadUnusedAssetsIfRequired());

        // Falls back to the blank scene when canvas display is off or no scene bundle resolves for
        // the world faction.
        bool loadBlank = true;
        if (GameFeatures.Instance.Display_Canvas) {
            var canvasConfig = world.Setup.GetCanvasConfig();
            var setup = world.Setup;
            var worldFaction = setup.GetWorldFaction();
            var sceneBundle = canvasConfig != null ? canvasConfig.sceneBundle.Resolve(worldFaction) : null;
            Logger.InfoCh("asset", "Using canvas config " + (canvasConfig != null ? canvasConfig.id : "NULL") + " world faction " + (worldFaction != null ? worldFaction.id : "NULL") + " sceneBundle.scene " + (sceneBundle != null ? sceneBundle.scene : "NULL"));
            if (sceneBundle != null) {
                yield return ResourceLoader.Instance.LoadSceneAsync(sceneBundle.scene);
                loadBlank = false;
            }
        }
        if (loadBlank)
            yield return BlankScene();

        ResourceLoader.Instance.CleanCache();

        yield return null;
        yield return StartCoroutine(world.WorldSession.OnBeforeWorldViewLoaded());

        // The world is unpaused only after the previous scene and unused assets are gone and
        // before its view loads.
        world.Paused = false;
        WorldView.ClearCurrent();

        yield return StartCoroutine(WorldView.PreLoadBundlesTask(world, (overallProgress, sectionProgress, bundleName) => {
            // Text is only shown while a bundle is partly loaded. For example,
            // "troop_wolf.assetbundle" becomes the fallback name "Wolf".
            if (sectionProgress > 0 && sectionProgress < 1) {
                string simple = bundleName.Replace(".assetbundle", string.Empty);
                string simpleP = simple.Replace("troop_", string.Empty);
                simpleP = simpleP.Substring(0, 1).ToUpper() + simpleP.Substring(1).ToLower();
                Transition.SetText(Lang.Tran("loading-bundle", new Dictionary<string, string>() {
                    { "BundleName", Lang.Tran("bundle-" + simple + "-name", simpleP) },
                    { "Progress", StringUtils.Percent(sectionProgress)}
                }, "Downloading [BundleName] [Progress]"));
            }
            // On the first load, bundle loading fills 0 to 0.75 of the bar. Later steps set it to
            // 0.8 and then 0.9.
            if (!worldLoadedThisSessionYet)
                Transition.SetProgress(overallProgress * 0.75f);
        }));

        Transition.SetText(world.Setup.GetLoadingString());
        if (!worldLoadedThisSessionYet)
            Transition.SetProgress(0.8f);

        WorldView.LoadWorldView();

        while (!WorldView.IsReady())
            yield return null;
        
        if (!worldLoadedThisSessionYet)
            Transition.SetProgress(0.9f);

        com.torvinex.profiler.LoadTimeProfiler.EndAnalyticRecord(analyticname);

        yield return StartCoroutine(world.WorldSession.OnAfterWorldViewLoaded(WorldView.Current));

        // The overlay is released before the arrival animation, so arrival plays in view. Touch
        // stays disabled until FinishUpTravel.
        transition.Release();

        yield return StartCoroutine(WorldView.Current.OnViewArrival(flightPlan));

        FinishUpTravel();

        yield return null;

        if (onFinished != null)
            onFinished();

        // Only set after a full load. A load that is cancelled or stopped leaves the first-load
        // behaviour in place.
        worldLoadedThisSessionYet = true;
	}

    public Coroutine GoToWorldMap() {
        BattleSelectDialog.Show();
        return null;
    }

    /// <summary>
    /// The checks run in this order: alliances disabled, alliances locked, already a member, then a
    /// pending join request.
    /// </summary>
    public void GoToAllianceMenu() {
        if (ClientFeatureFlags.IsFeatureEnabled(ClientFeatureFlags.ClientFeatureType.DisableAlliances)) {
            BasicDialog.Show(Lang.Tran("alliances-disabled", "Alliances are not currently available"));
        } else {
            if (!AllianceUtils.AreAlliancesUnlocked()) {
                WaitingJoinAllianceDialog.Show();
            } else {
                if (Session.Instance.Profile.InAlliance) {
                    AllianceHubDialog.Show(Session.Instance.Profile.Alliance);
                } else {
                    if (Session.Instance.Profile.MembershipRequest != null &&
                        Session.Instance.Profile.MembershipRequest.status == AllianceMembershipRequestTO.AllianceMembershipStatus.requested) {
                        WaitingJoinAllianceDialog.Show();
                    } else {
                        JoinAllianceDialog.Show();
                    }
                }
            }
        }
    }

    public void GoToTeamScreen() {
        TroopSelectorDialog.ShowTeamScreen();
    }

    private IEnumerator DepartFromCurrentScene() {
        if (WorldView.Current && WorldView.Current.Visible)
            yield return StartCoroutine(WorldView.Current.OnViewDeparture(flightPlan));
    }

    private SceneFlightPlan.SceneData PrepForTravel(SceneType targetSceneType) {
        this.StopAllCoroutines();
        Travelling = true;
        flightPlan.SwitchDestination(targetSceneType);
        RootUI.Instance.TouchControlsEnabled = false;
        Logger.Info("Prepping for scene flight: " + targetSceneType);
        return flightPlan.To;
    }

    private void FinishUpTravel() {
        Travelling = false;
        RootUI.Instance.TouchControlsEnabled = true;
        Logger.Info("Finished up scene travel");
    }

    /// <summary>
    /// Unlike OnDestroy, this also stops the world view's coroutines and clears Travelling.
    /// </summary>
    public void StopForDestroy() {
        // this is for code in immeduate (e.g. SetupActions loading) danger of running code while everything is being destroyed
        this.StopAllCoroutines();

        if(WorldView.Current)
            WorldView.Current.StopAllCoroutines();

        if (Travelling && RootUI.Exists) { // so we can quit while traveling
            Travelling = false;
            RootUI.Instance.TouchControlsEnabled = true;
        }
    }

    /// <summary>
    /// Touch is re-enabled here as well, because destruction may happen without StopForDestroy
    /// being called first.
    /// </summary>
    private void OnDestroy() {
        // don't wait for deferred 'StopForDestroy' - this can be invoked by circumventing OnNewProfile -> Destroy
        if (Travelling && RootUI.Exists) {
            RootUI.Instance.TouchControlsEnabled = true;
        }
    }

    private IEnumerator UnloadUnusedAssetsIfRequired() {
        // Unloading happens only on low-memory devices, and only when there was a previous scene
        // to leave.
        if (WolfDevice.IsLowMemory && flightPlan.From != null) {
            var t = Resources.UnloadUnusedAssets();
            while (!t.isDone) {
                yield return null;
            }
        }
    }

    public Coroutine WaitForSaveTransitionAnd(BattleDirector battle, Action callback) {
        return StartCoroutine(WaitForSaveTransitionTask(battle, callback));
    }
    /// <summary>
    /// With mocked comms the callback runs without waiting for the save to finish.
    /// </summary>
    private IEnumerator WaitForSaveTransitionTask(BattleDirector battle, Action callback) {
        Transition.Lock transition = Transition.Show(TransitionType.Default);
        while (battle.SaveState == BattleSaveState.Saving && !DeviceSettings.MockedComms) yield return null;

        if (callback != null) callback();
        transition.Release();
    }

    public void ShowSpaceBridgeDialog(bool withShop = false) {
        StartCoroutine(ShowSpaceBridgeDialogTask(withShop));
    }

    /// <summary>
    /// The dialog is added behind the overlay, and the overlay is released before unused assets are
    /// unloaded.
    /// </summary>
    private IEnumerator ShowSpaceBridgeDialogTask(bool withShop) {
        Transition.Lock transition = Transition.Show(TransitionType.UiScene);
        yield return null; // to apply the transition begin
        while (Transition.State == TranstionState.FadingIn) {
            yield return null;
        }
        yield return SpaceBridgeDialog.Preload((totalProgress, smallProgress, message) => {
            Transition.SetProgress(totalProgress);
            Transition.SetText(message);
        });
        Object prefab = ResourceLoader.Instance.LoadWithFallback((gc) => gc.uiConfig.spaceBridgeDialog);
        RootUI.AddDialogPrefab<SpaceBridgeDialog>(prefab);
        transition.Release();

        yield return StartCoroutine(UnloadUnusedAssetsIfRequired());

        // The crystal shop opens only after the overlay is released and assets are unloaded.
        if (withShop)
            GoToCrystalShop();
    }

    //this is still clunky, but it exists because I couldnt easily find the user to travel to the shop prompt
    public static void GoToCrystalShop(string chestId = "") {
        // When chestId is empty, GetChestShopCategory is used as is. When it returns no category,
        // no dialog opens.
        ShopCategory cat = ConfigUtils.GetChestShopCategory(chestId);
        if (cat != null)
            ShopDialog.ShowCategory(cat);
    }
    
    public void GoToBattleSelectScreenFromBattle(bool campaign) {
        StartCoroutine(GoToBattleSelectScreen(campaign));
    }

    private IEnumerator GoToBattleSelectScreen(bool campaign) {
        yield return null; //the view disconnect might destroy the previous screen, but the connection is still processing OnDestroy, so that needs to run first
        BattleSelectDialog.Show(!campaign, campaign);
    }

    public void GoToRaidScreenFromBattle() {
        StartCoroutine(GoToRaidScreen());
    }

    /// <summary>
    /// Waits one frame so the previous screen's OnDestroy can finish first.
    /// </summary>
    private IEnumerator GoToRaidScreen() {
        yield return null;
        
        ResourceLoader.Instance.LoadAsyncWithTransition(config => config.uiConfig.postBattleTroopView, (backgroundPrefab) => {
            DialogBackgroundSceneView<TroopSelectView>.Ensure(backgroundPrefab as GameObject);
            var dialog = Session.Instance.Contests.War.ShowMainDialog();
            
            AllianceLeagueRaidDialog allianceLeagueRaidDialog = null;
            if (dialog != null && (Session.Instance.MyAlliance != null)) {
                allianceLeagueRaidDialog = dialog.GetComponent<AllianceLeagueRaidDialog>();
            }
            
            if (allianceLeagueRaidDialog != null) {
                // Closing the raid dialog with false sends the player home. Without a raid dialog
                // the player goes home immediately.
                allianceLeagueRaidDialog.OnClosedDialog += (b) => {
                    if (!b) {
                        GoToHomeWorld();
                    }
                };
            } else {
                GoToHomeWorld();
            }
                
        });
    }

    public void ShowCombinerLabDialog() {
        StartCoroutine(ShowCombinerLabDialogTask());
    }

    private IEnumerator ShowCombinerLabDialogTask() {
        Transition.Lock transition = Transition.Show(TransitionType.UiScene);
        yield return null; // to apply the transition begin
        while (Transition.State == TranstionState.FadingIn) {
            yield return null;
        }

        var combinerLabPresentation = ViewFactory.Create<CombinerLabPresentation>();
        yield return combinerLabPresentation.Preload((totalProgress, smallProgress, message) => {
            Transition.SetProgress(totalProgress);
            Transition.SetText(message);
        });
        ViewFactory.Show(combinerLabPresentation);
        transition.Release();
        yield return StartCoroutine(UnloadUnusedAssetsIfRequired());
    }
}
