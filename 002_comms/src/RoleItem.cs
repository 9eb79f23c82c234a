/*
 * Shows one alliance role as a list entry: its plural name, its description, a current/maximum
 * member count, an icon, and a button that opens the role-setting dialog for that role. Populate
 * stores the role and fills each assigned field. OnEnable repeats this so the count reflects the
 * current alliance whenever the item is shown again.
 */
using System.Collections.Generic;
using UnityEngine;
using Config = com.torvinex.wolf.config;
using Commands = com.torvinex.wolf.commands;

public class RoleItem : MonoBehaviour
{
    [SerializeField]
    private UILabel nameLabel;

    [SerializeField]
    private UILabel descLabel;

    [SerializeField]
    private UILabel countLabel;

    [SerializeField]
    private ButtonSymbol button;

    [SerializeField]
    private UIScalingSprite imageSprite;

    [SerializeField]
    private RoleSetDialog roleSetDialog;

    /// <summary>
    /// Null until Populate is first called, and OnEnable does nothing until then.
    /// </summary>
    private Config::AllianceRole template;

    void OnEnable()
    {
        if (template != null)
        {
            Populate(template);
        }
    }

    public void Populate(Config::AllianceRole temp)
    {
        template = temp;

        if (template != null)
        {
            if (nameLabel != null)
            {
                nameLabel.text = AllianceUtils.GetLocalisedRolePlural(template);
            }

            if (descLabel != null)
            {
                descLabel.text = AllianceUtils.GetLocalisedRoleDesc(template);
            }

            if (countLabel != null)
            {
                // Stays 0 when there is no alliance, no member list or no lookup result, so a role
                // with a limit of 5 reads "0 / 5".
                int count = 0;
                var alliance = Session.Instance.Profile.Alliance;

                if (alliance != null && alliance.Members != null)
                {
                    var roleMembers = alliance.Members.FindByRole(template);

                    if (roleMembers != null)
                    {
                        count = roleMembers.Count;
                    }
                }

                uint max = template.maxLimit;

                countLabel.text = Lang.Tran("alliance-role-count", new Dictionary<string, string>
                {
                    { "current", string.Empty + count },
                    { "max", string.Empty + max }
                }, "[current] / [max]");
            }

            if (imageSprite)
            {
                // The large icon is preferred over the small one. With neither, the sprite keeps
                // whatever it showed before.
                if (template.largeIcon != null)
                {
                    ResourceLoader.Instance.LoadInto(imageSprite, template.largeIcon);
                }
                else if (template.icon != null)
                {
                    ResourceLoader.Instance.LoadInto(imageSprite, template.icon);
                }
            }

            if (button != null)
            {
                // The handler is reset rather than added, so repeated Populate calls leave a
                // single click handler.
                button.ResetOnClick(HandleClick);
                // Tags the button so highlights keyed by this role's id can find it.
                HighlightsManager.SetHighlightKeyForObject(button.gameObject, "role:" + template.id);
            }
        }
    }

    private void HandleClick(ButtonSymbol obj)
    {
        RoleSetDialog.Show(roleSetDialog, template);
    }
}
