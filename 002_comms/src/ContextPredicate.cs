/*
 * Matches the session's current client context against a template context of the same runtime
 * type. Evaluate rejects nulls and type mismatches, then dispatches to a per-type Eval overload
 * that compares only the fields the template sets. War map and world map contexts match on type
 * alone, and unlisted types fail with a warning. Attach and detach hook the recheck to the
 * session's context-change event when a session exists.
 */
using com.torvinex.wolf.config;

public class ContextPredicate : Predicate<ContextRequirement>
{
    public ContextPredicate(ContextRequirement requirement) : base(requirement) { }

    public override bool Evaluate(RequirementContext context)
    {
        var clientContext = context.ClientContext;
        if (clientContext == null || template.context == null)
        {
            return false;
        }
        // Exact runtime types must match, so a subclass instance never matches a base-class
        // template, and both casts below succeed.
        if (clientContext.GetType() != template.context.GetType())
        {
            return false;
        }
        if (clientContext is MyCanvasContext)
        {
            return Eval((MyCanvasContext)clientContext, (MyCanvasContext)template.context);
        }
        if (clientContext is InBattleContext)
        {
            return Eval((InBattleContext)clientContext, (InBattleContext)template.context);
        }
        if (clientContext is InShopContext)
        {
            return Eval((InShopContext)clientContext, (InShopContext)template.context);
        }
        if (clientContext is PreWorldLoadContext)
        {
            return Eval((PreWorldLoadContext)clientContext, (PreWorldLoadContext)template.context);
        }
        if (clientContext is DialogTypeContext)
        {
            return Eval((DialogTypeContext)clientContext, (DialogTypeContext)template.context);
        }
        if (clientContext is AllianceMapContext)
        {
            return Eval((AllianceMapContext)clientContext, (AllianceMapContext)template.context);
        }
        if (clientContext is WarMapContext)
        {
            return true;
        }
        if (clientContext is WorldMapContext)
        {
            return true;
        }
        if (clientContext is CampaignMapContext)
        {
            return Eval((CampaignMapContext)clientContext, (CampaignMapContext)template.context);
        }

        Logger.WarnCh("actions", "Untrapped client context type. We should probably default to a true response here.");
        return false;
    }

    static bool Eval(MyCanvasContext client, MyCanvasContext template)
    {
        // editMode must match exactly even when the selection is DontCare.
        if (client.editMode != template.editMode)
        {
            return false;
        }
        bool ret = false;
        if (template.selected == BooleanOrDontCare.DontCare)
        {
            ret = true;
        }
        else if (template.selected == BooleanOrDontCare.Yes)
        {
            // Yes needs a client selection and, when the template names a building test, a client
            // building that matches it through ConfigUtils.MatchesClientContext.
            ret = (client.selected == BooleanOrDontCare.Yes) && (template.buildingSelectedTest == null || ConfigUtils.MatchesClientContext(template.buildingSelectedTest, client.buildingSelectedTest));
        }
        else
        {
            // A No template needs the client to be No; a client DontCare fails.
            ret = client.selected == BooleanOrDontCare.No;
        }
        // A contextTab of zero or less accepts any tab; a template tab of 2 passes only a client
        // on tab 2.
        if (ret && template.contextTab > 0)
        {
            ret = client.contextTab == template.contextTab;
        }
        return ret;
    }

    static bool Eval(InBattleContext client, InBattleContext template)
    {
        // Any on either template field skips that comparison.
        return (template.inBattleStage == BattleDirectorStage.Any || client.inBattleStage == template.inBattleStage) &&
        (template.draggingDeploy == BattleDraggingState.Any || client.draggingDeploy == template.draggingDeploy);
    }

    static bool Eval(InShopContext client, InShopContext template)
    {
        return client.inShopCategory == template.inShopCategory;
    }

    static bool Eval(PreWorldLoadContext client, PreWorldLoadContext template)
    {
        return client.worldType == template.worldType;
    }

    static bool Eval(DialogTypeContext client, DialogTypeContext template)
    {
        // An empty template content accepts any content for the same dialog class.
        return (client.dialogClass == template.dialogClass) && (string.IsNullOrEmpty(template.content) || (client.content == template.content));
    }

    static bool Eval(AllianceMapContext client, AllianceMapContext template)
    {
        if (template.throneRoomOpen == BooleanOrDontCare.DontCare)
        {
            return true;
        }
        // The role is compared only when the template needs the throne room open: a No template
        // matches a client with No whatever its role.
        return template.throneRoomOpen == client.throneRoomOpen && (template.throneRoomOpen != BooleanOrDontCare.Yes || template.throneRoomRole == client.throneRoomRole);
    }

    static bool Eval(CampaignMapContext client, CampaignMapContext template)
    {
        // Each null or empty template field acts as a wildcard; every set field must equal the
        // client's.
        if (template.campaign != null && template.campaign != client.campaign)
        {
            return false;
        }
        if (!string.IsNullOrEmpty(template.currentLevel) && template.currentLevel != client.currentLevel)
        {
            return false;
        }
        if (!string.IsNullOrEmpty(template.selectedLevel) && template.selectedLevel != client.selectedLevel)
        {
            return false;
        }
        return true;
    }

    public override void AttachUserRecheck(System.Action recheck)
    {
        // With no session nothing is subscribed, and detaching likewise does nothing.
        if (Session.Exists)
        {
            Session.Instance.Context.OnNewContextNoArg += recheck;
        }
    }

    public override void DetachUserRecheck(System.Action recheck)
    {
        if (Session.Exists)
        {
            Session.Instance.Context.OnNewContextNoArg -= recheck;
        }
    }
}
