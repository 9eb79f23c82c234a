/*
 * Lets the player report a player or an alliance for offensive content. Show creates the dialog
 * and stores the report type, the target id and an optional source notification. Start, which runs
 * after that, fills the reason popup with the choices for that type. SubmitClicked maps the chosen
 * reason to a report command and closes the dialog.
 */
using System.Collections.Generic;
using UnityEngine;

public class ReportDialog : BaseDialog
{
    public enum ReportType
    {
        Player,
        Alliance
    }

    [SerializeField]
    private ButtonSymbol submitButton;

    [SerializeField]
    private UIPopupList reasonList;

    /// <summary>
    /// Set by Show right after the dialog is added, so it is in place before Unity calls Start to
    /// build the reason list; it defaults to Player.
    /// </summary>
    private ReportType reportType;
    private string targetId;
    private com.torvinex.wolf.commands.NotificationTO srcNotification;

    protected override void Start()
    {
        base.Start();

        // The reason order matters: SubmitClicked maps index 1 to a player-name report.
        var reasons = new List<string>();

        if (reportType == ReportType.Player)
        {
            reasons.Add(Lang.Tran("report-playerchat", "Offensive Chat"));
            reasons.Add(Lang.Tran("report-playername", "Offensive Player Name"));
        }
        else
        {
            reasons.Add(Lang.Tran("report-alliancename", "Offensive Alliance Name"));
        }

        if (reasonList)
        {
            reasonList.items = reasons;
        }
    }

    public void SubmitClicked()
    {
        // With no reason picked, nothing is sent and the dialog stays open.
        if (string.IsNullOrEmpty(reasonList.value))
        {
            return;
        }

        if (reportType == ReportType.Player)
        {
            // Index 1 is the second item added in Start, "Offensive Player Name", sent as
            // PLAYER_NAME; other indices are sent as CHAT_MESSAGE.
            var isPlayerName = reasonList.items.IndexOf(reasonList.value) == 1;
            com.torvinex.wolf.commands.ReportReason reason = isPlayerName ? com.torvinex.wolf.commands.ReportReason.PLAYER_NAME : com.torvinex.wolf.commands.ReportReason.CHAT_MESSAGE;
            comms.ReportOffenceCommand.ReportPlayer(targetId, reason, srcNotification);
        }
        else if (reportType == ReportType.Alliance)
        {
            // Alliance reports carry no reason, because the only alliance option is the name.
            comms.ReportOffenceCommand.ReportAllianceName(targetId);
        }

        Close();
    }

    /// <summary>
    /// Callers can check this before calling Show, since Show loads the same config entry.
    /// </summary>
    public static bool Supported()
    {
        return Config.UIConfig.reportOffenceDialog != null;
    }

    public static ReportDialog Show(ReportType type, string id, com.torvinex.wolf.commands.NotificationTO srcNotification = null)
    {
        var prefab = ResourceLoader.Instance.Load(Config.UIConfig.reportOffenceDialog) as GameObject;
        var d = RootUI.AddDialogPrefab<ReportDialog>(prefab);
        d.reportType = type;
        d.targetId = id;
        d.srcNotification = srcNotification;
        return d;
    }
}
