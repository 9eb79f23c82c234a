/*
 * Runs the hub menu dialog: Show loads its prefab and adds it to the root UI, Start hides buttons
 * whose feature or contest is not available, and the public handlers open other dialogs or modes.
 * Three rooster badges get count formulas in Start and are refreshed whenever the dialog is
 * enabled. Each formula reads the session profile, so the badge numbers follow the inventory, the
 * recent defences and the claimable quests.
 */
using System.Collections.Generic;
using System;

using UnityEngine;

using TypeCode = System.TypeCode;

using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

public class HubDialog : BaseDialog {

    [SerializeField]
    private GameObject eliteModeButton;

    [SerializeField]
    private GameObject personalTournamentButton;

    [SerializeField]
    private GameObject ContactUSObj;

    public RoosterSymbol QuestRooster;
    public RoosterSymbol LogRooster;
    public RoosterSymbol InventoryRooster;


	public static HubDialog Show()
	{
        var resource = (GameObject)ResourceLoader.Instance.Load(Config.Shared.uiConfig.hubDialog);
        var dialog = RootUI.AddDialogPrefab<HubDialog>(resource);

        return dialog;

    }

    protected override void Start() {
        base.Start();

        // Resolve falls back to false, so the elite button is hidden when the feature flag is
        // absent as well as when it is off.
        if (eliteModeButton && !ConfigUtils.Resolve(Config.Features.eliteMode, false))
        {
            eliteModeButton.SetActive(false);
        }

        if (personalTournamentButton)
        {
            var stage = UserProfile.Current.Contests.PersonalTournament;
            // The tournament button stays only while the stage is waiting, active or in its post
            // phase, or while some contest can still be found.
            if (!stage.IsWaitingActiveOrPost() && stage.FindAvailableContest() == null)
            {
                personalTournamentButton.SetActive(false);
            }
        }

        SetUpRoosters();

        if (ContactUSObj)
        {
            // If reading ShowSocial throws, the error is logged and the contact entry is shown
            // anyway.
            try
            {
                ContactUSObj.SetActive(ChannelManager.ShowSocial);
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
                ContactUSObj.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Runs on every activation, so badge counts are recomputed each time the hub reappears. On the
    /// first activation Unity calls this before Start, which means before SetUpRoosters has
    /// assigned the formulas.
    /// </summary>
    private void OnEnable()
    {
        RefreshRoosters();
    }

    public void OpenSettings()
    {
        SettingsDialog.Show();
    }

    public void OpenInventory()
    {
        InventoryDialog.Show();
    }

    public void OpenElite()
    {
        Session.Instance.Contests.EliteMode.ShowMainDialog();
    }

    public void OpenSpaceship()
    {
        TroopSelectorDialog.ShowTeamScreen();
    }

    public void OpenPersonalTournament()
    {
        Session.Instance.Contests.PersonalTournament.ShowMainDialog();
    }

    public void OpenBattleHistory()
    {
        BattleLogDialog.Show(false);
    }

    public void ContactUsClicked()
    {
        ContactUsDialog.Show();

    }

    /// <summary>
    /// The quests that may be claimed now, each with its claim.
    /// </summary>
    public void OpenQuests()
    {
        UserQuests quests = Session.Instance.Profile.Quests;
        // Keyed by the translated quest name, so two claimable quests with the same translated
        // text keep only the later one's claim. An empty dictionary makes the dialog show the
        // no-quest message instead of buttons.
        Dictionary<string, Action> claims = new Dictionary<string, Action>();
        foreach (QuestTemplate quest in quests.GetSuggestedQuests())
        {
            QuestStatus status = quests.GetQuestStatus(quest);
            if (status.CanComplete())
            {
                claims[Lang.Tran(quest.name)] = status.Complete;
            }
        }
        BasicDialog.Show(new BasicDialog.DialogData
        {
            Title = Lang.Tran("hub-quests", "Quests"),
            Body = claims.Count == 0 ? Lang.Tran("quests-none-claimable", "No quest is ready to claim.") : null,
            Buttons = claims
        });
    }

    public void EditModeClicked()
    {
        // Does nothing when there is no primary world or it has no editor. Otherwise every dialog,
        // this one included, is closed before edit mode starts.
        if (TileWorld.Primary != null)
        {
            var editor = TileWorld.Primary.Editor;

            if (editor != null)
            {
                RootUI.Instance.CloseAllDialogs();
                editor.StartEditMode();
            }
        }
    }

    


    private void RefreshRoosters()
    {
        RefreshRooster(LogRooster);
        RefreshRooster(InventoryRooster);
        RefreshRooster(QuestRooster);

    }

    private void RefreshRooster(RoosterSymbol rooster)
    {
        if (rooster != null)
        {
            rooster.Refresh();
        }
    }

    private void SetUpRoosters()
    {
        SetUpRooster(LogRooster, GetLogRoosterCount);
        SetUpRooster(InventoryRooster, GetInventoryRoosterCount);
        SetUpRooster(QuestRooster, GetQuestRoosterCount);
    }

    private void SetUpRooster(RoosterSymbol rooster, RoosterDelegate formula)
    {
        if (rooster != null)
        {
            rooster.SetRoosterFormula(formula);
        }
    }

    private int GetInventoryRoosterCount()
    {
        return Session.Instance.Profile.Inventory.GetRoosterCount();
    }

    private int GetLogRoosterCount()
    {
        UserProfile profile = Session.Instance.Profile;

        List<BattleResultTO> recentDefences = profile.Records.RecentDefences;

        // Keeps only defences whose replay has at least one input and whose campaignId is null or
        // empty.
        recentDefences = recentDefences.FindAll(delegate(BattleResultTO b) {
                return b.replay != null && b.replay.inputs != null && b.replay.inputs.Length > 0 && string.IsNullOrEmpty( b.campaignId);
            });

        int roosterCount = 0;

        // Counts kept defences newer than the stored log-view time, compared in Unix milliseconds.
        // With the log last viewed at 12:00 and kept defences at 11:50, 12:05 and 12:30, the badge
        // shows 2.
        DateTime time = RoosterUtils.GetRoosterValueAsTime(RoosterType.LogViewTime);
        long unixTime = DateUtils.DateTimeToUnixMSTimestamp(time);

        foreach (BattleResultTO result in recentDefences)
        {
            if (result.timestamp > unixTime)
            {
                roosterCount++;
            }
        }

        return roosterCount;
    }

    private int GetQuestRoosterCount()
    {

        return Session.Instance.Profile.Quests.GetNumberOfClaimableQuests();

    }


    public override bool IsBlocking {
        get {
            return false;
        }
    }

}
