/*
 * Applies an alliance project status pushed by the server. PopulateFromTo stores the status and
 * looks up its project template, OnAdded refreshes the player's alliance from it, and SetupToast
 * fills a completion toast using the template name. PopulateFromTo has to run first, because both
 * later methods read the fields it sets.
 */
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

public class ProjectStatusNotification : NotificationBase
{
    private AllianceProjectStatusTO status;
    private AllianceProjectTemplate template;
    public override void PopulateFromTo (NotificationTO notificationTo)
    {
        base.PopulateFromTo (notificationTo);
        status = notificationTo.projectStatus;
        template = Config.Shared.GetAllianceProjectById (status.projectTemplateId);
    }

    public override void OnAdded (NotificationPeriod period)
    {
        base.OnAdded (period);

        // A player outside an alliance gets no model updates and no completion event.
        Alliance myAlliance = Session.Instance.MyAlliance;
        if (myAlliance == null)
        {
            return;
        }

        AllianceProjects projects = myAlliance.Projects;
        // Only a project list that has already been loaded takes this update.
        if (projects.Loaded)
        {
            projects.UpdateFromTO (status, period);
        }

        // Perks are replaced wholesale only for live notifications that carry at least one perk
        // id. An empty or missing list keeps the current perks.
        if (period == NotificationPeriod.Live && status.currentPerkIds != null && status.currentPerkIds.Length > 0)
        {
            myAlliance.Perks.Clear ();
            myAlliance.Perks.Add (status.currentPerkIds);
            
            Logger.InfoCh (
                "alliance",
                "Alliance perk ids updated: ",
                string.Join (", ", status.currentPerkIds));
        }

        // The completion event fires for any non-historic period, and only for a completed project
        // whose template is known and has a resource requirement.
        if (period != NotificationPeriod.Historic && template != null && status.completed && template.resourceRequired != null)
        {
            Session.Instance.Queues.QueueNonBattle (
                () => {},
                null,
                SessionCallbackQueues.NonBattlePriority.Standard);

            const string eventName = "alliance.project.complete";
            var param = new System.Collections.Generic.Dictionary<string, string> { 
                {"ig_item", template.id}, 
                {"ig_item_group", "project"}, 
                {"ig_progress", "100"},
            };

            Analytics.TrackEvent (eventName, param);
        }
    }

    protected override void SetupToast (Toast toast)
    {
        if(toast.Labels)
        {
            var placeholders = new System.Collections.Generic.Dictionary<string, string> {
                {"ProjectName", Lang.Tran(template.name)},
            };

            toast.Labels.SetText(Lang.Tran("project-status-notification-title", placeholders, "Congratulations!"));
            toast.Labels.SetText2(Lang.Tran("project-status-notification-subtitle", placeholders, "[ProjectName] complete!"));
        }
    }
}
