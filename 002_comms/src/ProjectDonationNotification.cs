/*
 * Handles a donation to an alliance project. It resolves the project template from its id, updates
 * the matching project state when the alliance's projects are loaded, and builds translated
 * messages and a toast from the donation amounts. GetTranslationSubstitutions supplies the
 * placeholders for both GetMessageString and SetupToast, and GetMemberName prefers the current
 * member list over the name stored in the record.
 */
using static Config;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using System.Collections.Generic;

public class ProjectDonationNotification : NotificationBase
{
    private AllianceProjectDonationNotifcationTO donation;
    private AllianceProjectTemplate template;

    public ProjectDonationNotification()
    {
    }

    public override void PopulateFromTo(NotificationTO notificationTo)
    {
        base.PopulateFromTo(notificationTo);
        donation = notificationTo.projectDonation;
        template = Shared.GetAllianceProjectById(donation.projectTemplateId);
    }

    public override void OnAdded(NotificationPeriod period)
    {
        base.OnAdded(period);

        // The state update runs for every period, but only with a profile, an alliance and
        // donation data. The template is looked up again here after PopulateFromTo set it.
        if (Session.HasProfile && Session.Instance.Profile.Alliance != null && donation != null)
        {
            var projects = Session.Instance.Profile.Alliance.Projects;
            if (projects != null && projects.Loaded)
            {
                var state = projects.FindOrCreateStateByTemplateId(donation.projectTemplateId);
                if (state != null)
                {
                    state.UpdateDonation(donation);
                }
            }

            template = Shared.GetAllianceProjectById(donation.projectTemplateId);
        }
    }

    public string Clide { 
        get {
            return donation.clide;
        }
    }

    public AllianceMember GetMember()
    {
        var alliance = Session.Instance.Profile.Alliance;
        // Returns null when the profile has no alliance.
        if (alliance == null)
            return null;
        return alliance.Members.Find(donation.clide);
    }

    public string GetMemberName()
    {
        var member = GetMember();
        // Falls back to the record's playerName when the donor is not in the member list, and then
        // to a translated "Someone" when that is empty.
        var name = member == null ? donation.playerName : member.Name;
        if (string.IsNullOrEmpty(name))
            name = Lang.Tran("someone", "Someone");
        return name;
    }

    public string GetMessageString()
    {
        return Lang.Tran("donated-amount-to-project", GetTranslationSubstitutions(), "[PlayerName] has donated [PlayerDonated] [ResourceType] towards [ProjectName]");
    }

    private Dictionary<string, string> GetTranslationSubstitutions()
    {
        var resourceName = (template.resourceRequired == null) ? string.Empty : Lang.Tran("resource-" + template.resourceRequired.type.ToString().ToLower(), string.Empty);
        var totalRequired = (template.resourceRequired == null) ? 0 : template.resourceRequired.amount;
        var substitutions = new Dictionary<string, string>();
        substitutions.Add("PlayerName", GetMemberName());
        substitutions.Add("ProjectName", Lang.Tran(template.name));
        substitutions.Add("TotalDonated", donation.totalDonated.ToString());
        substitutions.Add("PlayerDonated", donation.playerDonated.ToString());
        substitutions.Add("ResourceType", resourceName);
        substitutions.Add("TotalRequired", totalRequired.ToString());
        // The percentage is total donated times 100 divided by the required amount, then rounded.
        // For example, 450 donated of 1,000 required gives 45. If no resource is required, or its
        // amount is 0 or less, the value is "100".
        substitutions.Add("TotalPercentage", (totalRequired <= 0) ? "100" : UnityEngine.Mathf.RoundToInt((donation.totalDonated * 100) / template.resourceRequired.amount).ToString());
        return substitutions;
    }

    protected override void SetupToast(Toast toast)
    {
        // No text is set when playerDonated is zero or less.
        if (toast.Labels && donation.playerDonated > 0)
        {
            var translations = GetTranslationSubstitutions();
       
            toast.Labels.SetText(Lang.Tran("notification-donation-header", translations, "[PlayerName] has donated [PlayerDonated]"), 0);
            toast.Labels.SetText2(Lang.Tran("notification-donation-subheader", translations, "To [ProjectName] [TotalPercentage]%"));
        }
    }
}
