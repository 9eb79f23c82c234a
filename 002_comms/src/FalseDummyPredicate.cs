using com.torvinex.wolf.config;

/// <summary>
/// Dummy version of predicate that can just fail.
/// Use this until we implement it in actual Predicate system, but we need to use it to make sure
/// that you can't do the action. 
/// </summary>
class FalseDummyPredicate : BasePredicate
{
    string message;
    System.Action<RequirementContext, System.Action<RequirementActionResult>> act;

    /// <summary>
    /// New requirement
    /// </summary>
    /// <param name="message">short message, title for act if act is null</param>
    public FalseDummyPredicate(string message, System.Action<RequirementContext, System.Action<RequirementActionResult>> act = null)
    {
        this.message = message;
        this.act = act;
    }

    public override bool Evaluate(RequirementContext context)
    {
        return false; // False dummys can only evaluate to false
    }

    public override string GetShortMessage(RequirementContext context)
    {
        return message;
    }

    /// <summary>
    /// A supplied act replaces the default dialog, which shows only the message and an OK button.
    /// </summary>
    public override void Act(RequirementContext context, System.Action<RequirementActionResult> callback)
    {
        if (act != null)
        {
            act(context, callback);
        }
        else
        {
            var data = new RequirementDialogData();
            data.Title = GetShortMessage(context);
            data.CTA = Lang.Tran("button-ok");
            data.Callback = (bool actioned) =>
            {
                var result = new RequirementActionResult();
                result.Cancelled = !actioned;
                callback(result);
            };
            RequirementDialog.Show(data);
        }
    }

    public override string GetId()
    {
        return "FalseDummyPredicate";
    }

    /// <summary>
    /// Has no template; the predicate is identified by GetId only.
    /// </summary>
    public override RequirementTemplate Template
    {
        get { return null; }
    }
}
