/*
 * Shows the state of the player's alliance join request. Start picks one of three cases: alliances
 * still locked; no pending request, which closes this dialog and reopens the join dialog; or a
 * pending request, whose alliance name is shown. Cancelling closes the dialog, queues a cancel
 * command for the stored alliance id, clears the profile's membership request and reopens the join
 * dialog.
 */
using System.Collections.Generic;
using com.torvinex.wolf.model;
using UnityEngine;

public class WaitingJoinAllianceDialog : BaseDialog
{
    public UILabel descr;

    public UILabel findOtherAllianceButtonText;

    public UILabel notValidButtonText;

    public UILabel headline;

    public GameObject findOtherAlliance;

    public GameObject notValid;

    /// <summary>
    /// Set only in Start's pending case, from the membership request.
    /// </summary>
    private string allianceId;

    public void CancelWaitingClicked()
    {
        Close();
        comms.CancelAllianceJoinCommand.Enqueue(allianceId);
        Session.Instance.Profile.MembershipRequest = null;
        JoinAllianceDialog.Show();
    }

    public static WaitingJoinAllianceDialog Show()
    {
        var prefab = ResourceLoader.Instance.LoadWithFallback(config => config.uiConfig.waitingJoinAllianceDialog) as GameObject;
        var d = RootUI.AddDialogPrefab<WaitingJoinAllianceDialog>(prefab);

        return d;
    }

    protected override void Start()
    {
        var membershipRequest = Session.Instance.Profile.MembershipRequest;

        // The locked check comes first, so a pending request is not shown while alliances are
        // locked.
        if (!AllianceUtils.AreAlliancesUnlocked())
        {
            notValid.SetActive(true);
            findOtherAlliance.SetActive(false);

            string newHeader = Lang.Tran("alliance-locked-headline");
            string newTitle = Lang.Tran("waiting-for-approval-title", "Joining Kingdom");
            string newDescr = Lang.Tran("alliance-locked-dialog", "Alliance unlock at headquarters level 4");

            SetDialogData(newHeader, newTitle, newDescr);

            if (notValidButtonText != null)
            {
                notValidButtonText.text = Lang.Tran("alliance-locked-button");
            }
        }
        else if (membershipRequest == null || membershipRequest.status != AllianceMembershipRequestTO.AllianceMembershipStatus.PENDING)
        {
            // The base Start is not reached on this path; FindOtherAlliances closes the dialog at
            // once.
            FindOtherAlliances();
        }
        else
        {
            findOtherAlliance.SetActive(true);
            notValid.SetActive(false);
            allianceId = membershipRequest.allianceId;

            string newHeader = Lang.Tran("waiting-for-approval-headline", "Waiting");
            string newTitle = Lang.Tran("waiting-for-approval-title", "Joining Kingdom");
            string newDescr = Lang.Tran("waiting-for-approval", new Dictionary<string, string> { { "ALLIANCENAME", membershipRequest.allianceName } }, "Waiting For [ALLIANCENAME] To Approve Request");

            SetDialogData(newHeader, newTitle, newDescr);

            if (findOtherAllianceButtonText != null)
            {
                findOtherAllianceButtonText.text = Lang.Tran("waiting-for-approval-button", "Waiting For Approval");
            }
        }
    }

    private void SetDialogData(string header, string title, string description)
    {
        if (headline != null)
        {
            headline.text = header;
        }

        Dialog.Title = title;
        // The dialog's own description is cleared because the text goes into descr instead.
        Dialog.Desc = string.Empty;

        if (descr != null)
        {
            descr.text = description;
        }

        // The base Start runs here, after the headline, title and description are set. Both
        // display cases in Start reach it only through this call.
        base.Start();
    }

    public void FindOtherAlliances()
    {
        Close();
        JoinAllianceDialog.Show();
    }
}
