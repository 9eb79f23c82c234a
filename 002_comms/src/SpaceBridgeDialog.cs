/*
 * Runs the supply-drop screen: a carousel of chests from the inventory, and a director that plays
 * a sequence on a background scene view. Confirming a chest in the selector executes a consume
 * command and warms up the director. A reward from a supply drop, reported by the profile records,
 * triggers a bundle preload and then the sequence. When the sequence finishes, the latest recent
 * reward picks what follows: a duplicate or spark overlay, a troop-unlocked overlay with queued
 * combiner screens, or a plain reward dialog. chestRewardDisplayStars passes data from the
 * chest-opening step to StartSequence, while hiddenDuringSequence and DialogContext.content
 * ("carousel", "sequence", "finished") track which phase is shown.
 */
using UnityEngine;

using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using com.torvinex.wolf.commands;

public class SpaceBridgeDialog : BaseDialog
{
    [SerializeField]
    private ChestSelector chestSelector;
    [SerializeField]
    private GameObject hiddenDuringSequence;
    [SerializeField]
    private GameObject visibleWhenSupplyDropAvailable;
    [SerializeField]
    private ResourceAmountSymbol sparkResource;
    [SerializeField]
    private SpaceBridgeTroopOverlay troopUnlockedOverlay;
    [SerializeField]
    private SpaceBridgeSparkOverlay convertToSparkOverlay;
    /// <summary>
    /// Latest supply-drop entries from the inventory, reloaded by RefreshCarousel.
    /// </summary>
    InventoryItemTO[] chestRewards;
    /// <summary>
    /// Created once in TransitionDialogIn on the background view. Several handlers check it for
    /// null before using it.
    /// </summary>
    SpaceBridgeDirector director;
    /// <summary>
    /// Display stars from the last confirmed chest, passed to director.StartSequence. It stays -1
    /// until a ChestReward has been confirmed.
    /// </summary>
    private int chestRewardDisplayStars = -1;

    public override bool HasBlurredBackground
    {
        get { return false; }
    }

    public override bool IsBlocking
    {
        // Blocks while the dialog is active in the hierarchy, and also while the director is
        // running even if the dialog is inactive.
        get { return gameObject.activeInHierarchy || !CanOpen(); }
    }

    /// <summary>
    /// Opening is allowed before any director exists or while it is not running. This check is
    /// handed to the chest selector in Awake.
    /// </summary>
    private bool CanOpen()
    {
        return director == null || !director.IsRunning;
    }

    void Awake()
    {
        // Hooks the selector, profile events and reward notification once, and sets the initial
        // overlay visibility: controls on, every overlay off.
        if(chestRooster != null)
        {
            chestRooster.SetRoosterFormula(ConfigUtils.GetRoosterCountForChestShopCategory);
        }

        chestSelector.CanOpen += CanOpen;
        chestSelector.OnConfirmed += ChestConfirmed;
        Register();

        GameObjectUtils.SetActiveIfExists(hiddenDuringSequence, true);
        GameObjectUtils.SetActiveIfExists(troopUnlockedOverlay, false);
        GameObjectUtils.SetActiveIfExists(convertToSparkOverlay, false);
        GameObjectUtils.SetActiveIfExists(combinerMemberFound, false);

        // Paired with ResetRewardHandler in OnDestroy.
        RewardNotification.OverrideRewardHandler(HandleReward);
    }

    /// <summary>
    /// Rebuilds the carousel on inventory changes only while the dialog is visible.
    /// TransitionDialogIn covers a rebuild when it opens.
    /// </summary>
    private void InventoryUpdated()
    {
        if(gameObject.activeInHierarchy)
        {
            RefreshCarousel();
        }
    }

    /// <summary>
    /// Unclaimed chest rewards are stashed through a command, and true reports that they were
    /// handled here. All other rewards, and chest rewards already claimed, return false.
    /// </summary>
    private bool HandleReward(RewardTO reward)
    {
        bool overrode = false;

        if (reward.rewardTemplate is ChestReward && !reward.claimed)
        {
            comms.StashRewardCommand.CreateAndEnqueue(Session.Instance.Profile, reward);
            overrode = true;
        }

        return overrode;
    }

    /// <summary>
    /// Static preload of the background asset by its configured id, with progress reported to
    /// onProgress.
    /// </summary>
    public static Coroutine Preload(System.Action<float, float, string> onProgress)
    {
        return ResourceLoader.Instance.PreloadBySingleAssetId(
            (GameConfig config) => config.uiConfig.spaceBridgeBackground_id, onProgress);
    }

    /// <summary>
    /// The director is attached to the background view's object only if that view exists and no
    /// director was made yet, so reopening reuses it.
    /// </summary>
    protected override void TransitionDialogIn()
    {
        base.TransitionDialogIn();
        RefreshCarousel();

        DialogBackgroundSceneView<SpaceBridgeView>.Ensure
        (
            (GameConfig config) => config.uiConfig.spaceBridgeBackground,
            true
        );

        if (DialogBackgroundSceneView<SpaceBridgeView>.Instance != null && director == null)
        {
            director = DialogBackgroundSceneView<SpaceBridgeView>.Instance.gameObject.AddComponent<SpaceBridgeDirector>();
            director.OnSequenceFinished += SequenceFinished;
            director.Setup(DialogBackgroundSceneView<SpaceBridgeView>.Instance);
        }
    }

    /// <summary>
    /// Removing before adding keeps a handler from being attached twice if Register runs again.
    /// </summary>
    private void Register()
    {
        if (Session.Exists)
        {
            UserProfile profile = Session.Instance.Profile;

            UserRecords records = profile.Records;
            records.OnRewardApplied -= RewardReceived;
            records.OnRewardApplied += RewardReceived;

            UserInventory inv = profile.Inventory;
            inv.InventoryChanged -= InventoryUpdated;
            inv.InventoryChanged += InventoryUpdated;
        }
    }
    private void Unregister()
    {
        if (Session.HasProfile)
        {
            Session.Instance.Profile.Records.OnRewardApplied -= RewardReceived;
            Session.Instance.Profile.Inventory.InventoryChanged -= InventoryUpdated;
        }
    }

    /// <summary>
    /// `this != null` uses Unity's overloaded equality, so a destroyed dialog that is still
    /// subscribed ignores the event. Only supply-drop rewards start a sequence, and only while the
    /// dialog is visible and the director is idle.
    /// </summary>
    private void RewardReceived(BaseReward reward)
    {
        if (this != null && gameObject.activeInHierarchy && reward != null
            && ConfigUtils.IsFromSupplyDrop(reward) && director != null && !director.IsRunning)
        {
            StartCoroutine(PreloadAndThenStartSequence(reward));
        }
    }

    /// <summary>
    /// For a troop unlock, the bundle holding the level-1 troop's UI prefab is loaded before the
    /// sequence, with the controls hidden during the load. Other rewards start at once.
    /// </summary>
    private IEnumerator PreloadAndThenStartSequence(BaseReward reward)
    {
        if (reward is TroopUnlockReward)
        {
            //slow load
            TroopUnlockReward troopUnlockReward = reward as TroopUnlockReward;

            TroopUpgradePath path = troopUnlockReward.troopUpgradePath;
            if (path != null)
            {
                TroopTemplate template = TroopUtils.GetTroopLevel(path, 1);
                UnityAsset supplyDropUiAsset = TroopUtils.GetUiPrefabAsset(template, false);

                if (supplyDropUiAsset != null)
                {
                    string bundleName = ResourceLoader.Instance.GetBestMatchAssetBundleName(supplyDropUiAsset.id);

                    if (string.IsNullOrEmpty(bundleName) == false)
                    {
                        GameObjectUtils.SetActiveIfExists(hiddenDuringSequence, false);

                        yield return ResourceLoader.Instance.LoadBundlesAsync(
                            new[] { bundleName },
                            null,
                            null
                        );
                    }
                }
            }
            else
            {
                // fall back to start the sequence altho we will end up with a default red ship trooper
                Logger.ErrorCh(LogCategories.Config, "Troop upgrade path not found " + troopUnlockReward.troopUpgradePath_id);
            }
        }

        StartSequence(reward);
    }

    void StartSequence(BaseReward reward)
    {
        // force an offset of zero in case something else changed it, like the restart process
        DialogBackgroundSceneView<SpaceBridgeView>.Instance.Offset = Vector3.zero;

        // When the director declines to start, the controls stay visible so the screen remains
        // usable.
        if (director.StartSequence(reward, chestRewardDisplayStars))
        {
            GameObjectUtils.SetActiveIfExists(hiddenDuringSequence, false);
        }
        else
        {
            GameObjectUtils.SetActiveIfExists(hiddenDuringSequence, true);
        }

        DialogContext.content = "sequence";
        ApplyContext();
    }

    /// <summary>
    /// Reads the last entry of the profile's recent rewards. When the list is empty, nothing
    /// happens.
    /// </summary>
    void SequenceFinished()
    {
        UserProfile profile = Session.Instance.Profile;
        List<RewardTO> rewards = profile.Records.RecentRewards;
        if (rewards.Count > 0)
        {
            bool showRewardDialog = true;

            // Get the last one in the list to ensure that it is most recent.  
            RewardTO reward = rewards[rewards.Count - 1];

            if (reward.rewardTemplate != null && reward.rewardTemplate is TroopUnlockReward)
            {
                TroopUnlockReward troopUnlockReward = reward.rewardTemplate as TroopUnlockReward;

                //We need to apply this temporarily so that the chest opening ship can show
                DialogBackgroundSceneView<SpaceBridgeView>.Instance.Offset = new Vector3(Config.Shared.spaceBridge.cameraOffsetX, 0, 0);

                if (director != null && director.WasDupe() == true)
                {
                    // figure how much spark it costs to evolve emblem, we want the label to show users spark after upgrade
                    StoredResources resources = profile.Resources;
                    TroopUpgradePath toPath = Config.Shared.GetTroopUpgradePathById(troopUnlockReward.troopUpgradePath_id);
                    if (toPath != null && sparkResource != null)
                    {
                        sparkResource.Auto = false;
                        // Shows the balance after the duplicate's spark amount is taken off. For
                        // example, 500 spark and an amount of 200 show 300.
                        int sparkAfterEvolving = resources.Get(ResourceType.Spark) - TroopUtils.GetDuplicateSparkAmount(toPath);
                        sparkResource.SetAmount(sparkAfterEvolving);
                    }

                    // With showInterim set, the spark overlay plays first and its callback runs
                    // the duplicate step. Otherwise that step runs directly.
                    if (showInterim && convertToSparkOverlay != null)
                    {
                        convertToSparkOverlay.gameObject.SetActive(true);
                        convertToSparkOverlay.SetUp(reward.rewardTemplate as TroopUnlockReward, () =>
                        {
                            convertToSparkOverlay.gameObject.SetActive(false);
                            ShowDuplicateRewards(troopUnlockReward);
                            if (SpaceBridgeDuplicateRewardsOverlay.Show(troopUnlockReward, OnConvertedToSparkClicked) == null)
                            {
                                GameObjectUtils.SetActiveIfExists(hiddenDuringSequence, true);
                            }
                        });
                    }
                    else
                    {
                        ShowDuplicateRewards(troopUnlockReward);
                    }

                    showRewardDialog = false;
                }
                else
                {
                    // showRewardDialog is cleared only when the troop-unlocked overlay exists.
                    // Without it, a non-duplicate troop unlock falls through to the reward dialog.
                    if (troopUnlockedOverlay != null)
                    {
                        troopUnlockedOverlay.gameObject.SetActive(true);
                        troopUnlockedOverlay.SetUp(troopUnlockReward, OnContinue);
                        showRewardDialog = false;
                    }

                    if (ClientFeatureFlags.IsFeatureEnabled(ClientFeatureFlags.ClientFeatureType.SpaceBridgeCombinerDialog)
                        && troopUnlockReward != null && combinerMemberFound != null)
                    {
                        // If it is found in combiner found lists them in a cue.
                        combinerMemberFoundPresentations = new List<CombinerMemberFoundPresentation>();
                        // Builds one presentation per combiner containing the unlocked troop.
                        // OnContinue shows and removes them one at a time.
                        foreach (ICombiner combiner in profile.Combiners.FindCombinersWithTroop(troopUnlockReward.troopUpgradePath))
                        {
                            CombinerMemberFoundPresentation combinerMemberFoundPresentation = ViewFactory.Create<CombinerMemberFoundPresentation>();
                            combinerMemberFoundPresentation.Setup(combiner, troopUnlockReward.troopUpgradePath);
                            combinerMemberFoundPresentations.Add(combinerMemberFoundPresentation);
                        }
                    }
                }
            }

            // Reached for rewards that are not troop unlocks, and for non-duplicate unlocks with
            // no troop overlay.
            if (showRewardDialog)
            {
                // unlocked a skin, no sparking or what not, just a stop in the bridge, plus some whiz bang...               
                Sound.PostEvent(SpaceBridgeDirector.DUPLICATE_ITEM, null);

                director.RemoveReward(false);
                GameObjectUtils.SetActiveIfExists(hiddenDuringSequence, true);

                // Shows the reward dialog for the last recent reward. Closing it calls
                // director.ResetCamera.
                RewardDialog rd = RewardDialog.Show(rewards[rewards.Count - 1]);
                rd.Closed += (obj) => {
                    director.ResetCamera();
                };
            }
        }
    }

    private void ShowDuplicateRewards(TroopUnlockReward troopUnlockReward)
    {
        // Passes false to RemoveReward, as the reward-dialog path does, while OnContinue passes
        // true.
        director.RemoveReward(false);
        // if we couldn't show any dialog for the dupes, then show the buttons again.
        if (SpaceBridgeDuplicateRewardsOverlay.Show(troopUnlockReward, OnConvertedToSparkClicked) == null)
        {
            GameObjectUtils.SetActiveIfExists(hiddenDuringSequence, true);
        }
    }

    private void OnConvertedToSparkClicked()
    {
        director.ResetCamera();
        GameObjectUtils.SetActiveIfExists(hiddenDuringSequence, true);

    }

    /// <summary>
    /// The coroutine runs on the Session object rather than this dialog, so it does not depend on
    /// this dialog's GameObject staying active.
    /// </summary>
    void ChestConfirmed(DraggableChestItem chest)
    {
        Session.Instance.StartCoroutine(DoOpenChest(chest));
    }

    /// <summary>
    /// Remembers the chest's display stars for StartSequence, consumes the chest, then hides the
    /// controls and warms up the director. It polls each frame until the director stops running,
    /// then rebuilds the carousel.
    /// </summary>
    IEnumerator DoOpenChest(DraggableChestItem chest)
    {
        if (chest != null && Session.HasProfile)
        {

            ChestReward chestReward = chest.Item as ChestReward;

            if (chestReward != null)
            {
                chestRewardDisplayStars = chestReward.chestId.displayStarsForSpaceBridge;
            }

            comms.ConsumeChestCommand.CreateAndExecute(Session.Instance.Profile, chest.Item, false);


            if (director != null)
            {
                GameObjectUtils.SetActiveIfExists(hiddenDuringSequence, false);
                director.WarmupSequence();
                while (director.IsRunning)
                {
                    yield return null;
                }
            }
            RefreshCarousel();
        }
    }

    /// <summary>
    /// The object shown when supply drops are available is active only when the inventory returns
    /// at least one supply-drop entry.
    /// </summary>
    void RefreshCarousel()
    {
        chestRewards = Session.Instance.InitUserProfile().Inventory.GetSupplyDrops();
        chestSelector.Setup(chestRewards.ToList<InventoryItemTO>());
        GameObjectUtils.SetActiveIfExists(visibleWhenSupplyDropAvailable, chestRewards.Length > 0);

        DialogContext.content = "carousel";
        ApplyContext();
    }

    /// <summary>
    /// Ignored while a sequence is running.
    /// </summary>
    public void GetMoreClicked()
    {
        if (director == null || !director.IsRunning)
        {
            SceneTransitions.GoToCrystalShop(string.Empty);
        }
    }

    public static void Show(bool withShop = false)
    {
        Session.Instance.Scenes.ShowSpaceBridgeDialog(withShop);
    }

    /// <summary>
    /// Sums the count field over all supply-drop entries. For example, entries with counts 2 and 3
    /// give 5. It returns 0 when there is no profile, inventory or array.
    /// </summary>
    public static int GetNumChestsToShow()
    {
        int inventoryCount = 0;
        if (Session.HasProfile && Session.Instance.Profile.Inventory != null)
        {
            InventoryItemTO[] supplyDrops = Session.Instance.Profile.Inventory.GetSupplyDrops();
            if (supplyDrops != null)
            {
                for (int i = 0; i < supplyDrops.Length; i++)
                {
                    inventoryCount += supplyDrops[i].count;
                }
            }
        }

        return inventoryCount;
    }

    protected override string GetTrackingAppFunnelPage()
    {
        return "canvas_spacebridge";
    }

    void OnEnable()
    {
        Sound.SwitchMusic(Sound.Music.Spaceship);
        if(chestRooster != null)
        {
            chestRooster.Refresh();
        }
    }

    /// <summary>
    /// Restores the default reward handler, drops the profile subscriptions and destroys the
    /// background view instance if one exists.
    /// </summary>
    void OnDestroy()
    {
        RewardNotification.ResetRewardHandler();
        Unregister();

        if (DialogBackgroundSceneView<SpaceBridgeView>.Instance)
        {
            Destroy(DialogBackgroundSceneView<SpaceBridgeView>.Instance.gameObject);
        }
    }

    [SerializeField]
    private RoosterSymbol chestRooster;
    private bool showInterim = false;
    /// <summary>
    /// Queue filled in SequenceFinished and consumed from the front by OnContinue.
    /// </summary>
    private List<CombinerMemberFoundPresentation> combinerMemberFoundPresentations;

    [SerializeField]
    private CombinerMemberFound combinerMemberFound;

    /// <summary>
    /// Each queued presentation's OnContinue calls this method again, so continuing steps through
    /// the queue. Once the queue is empty, it resets the camera, removes the reward with true,
    /// hides both overlays, restores the controls and sets the context to "finished".
    /// </summary>
    void OnContinue()
    {
        if (ClientFeatureFlags.IsFeatureEnabled(ClientFeatureFlags.ClientFeatureType.SpaceBridgeCombinerDialog)
            && combinerMemberFoundPresentations != null && combinerMemberFoundPresentations.Count > 0)
        {
            // If we have combiners that we found this troop in, show those screens instead.
            // NB: This isn't normally the situation in game, because users won't have ever unlocked a troop
            //     they're supposed to find in a combiner before releasing combiners, but it's good for
            //     code consistency and for people that cheat in dev/lq.
            CombinerMemberFoundPresentation combinerMemberFoundPresentation = combinerMemberFoundPresentations[0];
            // A presentation may also close the whole dialog through CloseParent.
            combinerMemberFoundPresentation.CloseParent += this.Close;
            combinerMemberFoundPresentation.OnContinue += OnContinue;
            combinerMemberFound.Setup(combinerMemberFoundPresentation);
            GameObjectUtils.SetActiveIfExists(troopUnlockedOverlay, false);
            combinerMemberFound.gameObject.SetActive(true);
            combinerMemberFoundPresentations.RemoveAt(0);
        }
        else
        {
            director.ResetCamera();

            director.RemoveReward(true);
            GameObjectUtils.SetActiveIfExists(combinerMemberFound, false);
            GameObjectUtils.SetActiveIfExists(troopUnlockedOverlay, false);
            if (hiddenDuringSequence != null)
            {
                hiddenDuringSequence.SetActive(true);
            }

            DialogContext.content = "finished";
            ApplyContext();
        }
    }
}
