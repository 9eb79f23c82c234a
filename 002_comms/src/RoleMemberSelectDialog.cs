/*
 * Lets the player pick alliance members for a role from a leaderboard list. Show adds the given
 * prefab and returns its dialog component, or null. SetMembersLeaderboard hands the member list,
 * the click callback and the role to the loader, and fills the header and count labels. Awake
 * links the loader to this dialog and subscribes to its loaded and failed events, which switch the
 * screen message between empty and an offline text.
 */
using System.Collections.Generic;
using com.torvinex.wolf.commands;
using UnityEngine;
using Config = com.torvinex.wolf.config;
using Model = com.torvinex.wolf.model;

public class RoleMemberSelectDialog : BaseDialog
{
    protected const int RequestCount = 30;
    protected const int NextRequestOffset = 5;

    public UILabel screenMessage;

    public static RoleMemberSelectDialog Show(GameObject prefab)
    {
        if (prefab != null)
        {
            var result = RootUI.AddDialogPrefab(prefab);

            if (result != null)
            {
                // Null when the prefab has no such component.
                return result.GetComponent<RoleMemberSelectDialog>();
            }
        }

        return null;
    }

    [SerializeField]
    private MemberLeaderboardLoader loader;

    [SerializeField]
    private UILabel Header;

    [SerializeField]
    private UILabel countDesc;

    [SerializeField]
    private UILabel count;

    void Awake()
    {
        loader.Dialog = this;
        loader.Failed += OnFailed;
        loader.Loaded += OnLoaded;
    }

    public void SetMembersLeaderboard(Config::AllianceRole role, List<AllianceMember> members = null, System.Action<LeaderboardItem> itemCallback = null)
    {
        loader.Members = members;
        loader.OnItemClicked = itemCallback;
        loader.SetAllianceRole(role);

        if (Header != null)
        {
            Header.text = AllianceUtils.GetLocalisedRoleDesc(role);
        }

        // Counts the members whose role equals the given role. With a null list this stays 0, so a
        // role with a limit of 3 reads "0/3".
        int currentCountInRole = 0;
        if (members != null)
        {
            foreach (AllianceMember member in members)
            {
                if (member != null && member.Role == role)
                {
                    ++currentCountInRole;
                }
            }
        }

        if (count != null)
        {
            count.text = Lang.Tran("role-count", new Dictionary<string, string>
                {
                    { "current", string.Empty + currentCountInRole },
                    { "max", string.Empty + role.maxLimit }
                }, "[current]/[max]");
        }

        if (countDesc != null)
        {
            countDesc.text = Lang.Tran("role-count-name", new Dictionary<string, string>
                {
                    { "role", Lang.Tran(AllianceUtils.GetNameIdPlural(role)) }
                }, "[role] selected");
        }
    }

    void OnLoading()
    {
        PopulateUtil.Activate(screenMessage, Lang.Tran("loading"));
    }

    void OnLoaded()
    {
        PopulateUtil.Activate(screenMessage, string.Empty);
    }

    void OnFailed()
    {
        PopulateUtil.Activate(screenMessage, Lang.Tran("offline"));
    }
}
