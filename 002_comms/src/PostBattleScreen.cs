/*
 * Results dialog shown after a battle. Show writes the battle outcome into the world setup through
 * PopulateToBattleResult, loads the post-battle prefab from UI config, adds it as a dialog and
 * stores the world. Unity defers Start until just before the dialog's first Update, so World is
 * already set when Start pauses the battle, plays the result sounds and fills the reward and
 * result-info widgets. The Home button hands control to PostBattleManager for the XP sequence or
 * the trip home, and the repeat button reloads the same world setup.
 */
using com.torvinex.wolf.push;
using com.torvinex.wolf.config;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PostBattleScreen : BaseDialog
{
    [SerializeField]
    private ShareReplayHandler ReplayHandler;

    [SerializeField]
    private ButtonSymbol restartButton;

    [SerializeField]
    private BattleResultRewards rewardArea;

    [SerializeField]
    private GameObject ReadyTimeLabelPrefab;

    /// <summary>
    /// Assigned by Show right after the dialog is created; Start and the button handlers read it.
    /// </summary>
    private TileWorld World;
    /// <summary>
    /// Found in Start and read by ResultVoice and the rate-game prompt.
    /// </summary>
    private BattleDirector director;

    #region UI

    protected override void Start()
    {
        base.Start();

        // Everything up to the record update needs a world; the replay button below is set up even
        // without one.
        if (World != null)
        {
            World.Paused = true;

            if (WorldView.Current)
            {
                // Puts the current world view back on its normal tick rate before results are
                // shown.
                WorldView.Current.RevertTickRate();
            }

            director = World.FindComponent<BattleDirector>();
            if (director != null)
            {
                // The sting follows DidUserOrAllyWin, so an ally's win counts as a win here.
                Sound.PostEvent((!director.DidUserOrAllyWin()) ? "battle_lost_sting"
                                                               : "battle_won_sting", null, false);
            }

            if (Session.Exists && Session.Instance.Profile != null)
            {
                // The spoken result only plays when a session with a profile exists.
                StartCoroutine(ResultVoice());
            }
            TryShowRateGamePrompt();

            if (director != null && director.UserWon)
            {
                // The push-notification prompt is considered only on UserWon, not on an ally's
                // win.
                PushNotificationUtils.MaybeFirstTimeAskForPushNotification();
            }

            if (rewardArea != null)
            {
                rewardArea.SetUpWon(director, showProgress: false);
            }

            // Passing true includes inactive children, so hidden result-info widgets are set up
            // too.
            foreach (BattleResultInfo info in GetComponentsInChildren<BattleResultInfo>(true))
            {
                info.Setup(director);
            }

            // This line is inside the World check and only runs when there is both a profile and a
            // BattleDirector.
            if (director != null && Session.Exists && Session.Instance.Profile != null)
            {
                Session.Instance.Profile.Records.LastBattleWonInCurrentSession = director.UserWon;
            }
        }

        if (ReplayHandler != null)
        {
            ReplayHandler.SetUpReplayButton(World);
        }

        if (restartButton != null)
        {
            restartButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Waits five seconds before speaking only after a win; a loss speaks at once. The line is
    /// victory on a win, retreat when the battle was lost after the user retreated, and lost
    /// otherwise.
    /// </summary>
    IEnumerator ResultVoice()
    {
        if(director.DidUserOrAllyWin())
        {
            yield return new WaitForSeconds(5.0f);
        }

        string sfxEvent = "battle_retreat";
        if (director.DidUserOrAllyWin())
        {
            sfxEvent = "battle_victory";
        }
        else if(!director.UserRetreated)
        {
            sfxEvent = "battle_lost";
        }

        FactionUtils.PostSoundEvent(sfxEvent, true);
    }

    /// <summary>
    /// Only logs a message; nothing is skipped or closed.
    /// </summary>
    public void BackgroundTapped()
    {
        Debug.Log("skipping");
    }

    public void HomeClicked()
    {
        PostBattleManager.ShowPostBattleXpSequenceOrGoHome(World);
        // The dialog closes after the hand-off, which may already have shown the XP dialog or
        // ended the session.
        Close();
    }

    private void TryShowRateGamePrompt()
    {
        RateGameDialog.ConsiderShowing(director);
    }

    public override void CloseFromEscKey()
    {
        // Empty override, so this handler does nothing when Escape is pressed.
        return;
    }

    #endregion

    #region Instantiate

    public static void Show(TileWorld world)
    {
        // The battle result is written into the setup before the dialog is created and started.
        world.Setup.PopulateToBattleResult(world);

        GameObject prefab = ResourceLoader.Instance.LoadWithFallback(
                                        (config) => config.uiConfig.postBattle) as GameObject;

        PostBattleScreen screen = RootUI.AddDialogPrefab<PostBattleScreen>(prefab);
        screen.World = world;
    }
    #endregion

    /// <summary>
    /// Puts a ready-time label over each active troop container that holds a troop. Each label is
    /// parented to this dialog with a reset local transform and given a TroopReadyTimeTrackingUI,
    /// which follows its container through the background scene's camera.
    /// </summary>
    private void SetupReturnTime()
    {
        var troopContainers = DialogBackgroundSceneView<TroopSelectView>.Instance.GetActiveTroopContainers();
        foreach (var troopContainer in troopContainers)
        {
            if (!troopContainer.HasTroop)
            {
            }
            else
            {
                GameObject go = ResourceLoader.Instantiate(ReadyTimeLabelPrefab) as GameObject;
                go.transform.parent = transform;
                go.transform.localPosition = Vector3.zero;
                go.transform.localRotation = Quaternion.identity;
                go.transform.localScale = Vector3.one;
                TroopReadyTimeTrackingUI ui = go.AddMissingComponent<TroopReadyTimeTrackingUI>();

                ui.Setup(troopContainer, DialogBackgroundSceneView<TroopSelectView>.Instance.GetCamera());
            }
        }
    }

    public void RepeatClicked()
    {
        // Passes the same setup back to the scene manager, so the battle loads again unchanged.
        Session.Instance.Scenes.GoToWorldSetup(World.Setup, null, null);
    }
}
