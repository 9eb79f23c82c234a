using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;

/// <summary>
/// A requirement check made from a requirement template: whether it is met in a context, what to
/// tell the player when it is not, and what to do about it (Act, by default a requirement dialog
/// that explains it).
/// </summary>
public abstract class BasePredicate : IPredicate, IRequirementFailure
{
	private static readonly Dictionary<Type, Func<RequirementTemplate, BasePredicate>> factories = new Dictionary<Type, Func<RequirementTemplate, BasePredicate>>
	{
		{ typeof(BuildingRequirement), t => new BuildingPredicate((BuildingRequirement)t) },
		{ typeof(CampaignCompleteRequirement), t => new CampaignCompletePredicate((CampaignCompleteRequirement)t) },
		{ typeof(CastleLevelRequirement), t => new CastleLevelPredicate((CastleLevelRequirement)t) },
		{ typeof(ChestRequirement), t => new ChestPredicate((ChestRequirement)t) },
		{ typeof(CombinerRequirement), t => new CombinerPredicate((CombinerRequirement)t) },
		{ typeof(ContestRequirement), t => new ContestPredicate((ContestRequirement)t) },
		{ typeof(ContextRequirement), t => new ContextPredicate((ContextRequirement)t) },
		{ typeof(CountryRequirement), t => new CountryPredicate((CountryRequirement)t) },
		{ typeof(DateTimeRequirement), t => new DateTimePredicate((DateTimeRequirement)t) },
		{ typeof(DevicePlatformRequirement), t => new DevicePlatformPredicate((DevicePlatformRequirement)t) },
		{ typeof(FactionRequirement), t => new FactionPredicate((FactionRequirement)t) },
		{ typeof(FreeBuilderRequirement), t => new FreeBuilderPredicate((FreeBuilderRequirement)t) },
		{ typeof(GlobalRequirement), t => new GlobalPredicate((GlobalRequirement)t) },
		{ typeof(PerkModifierRequirement), t => new PerkModifierPredicate((PerkModifierRequirement)t) },
		{ typeof(PlayerLeagueLevelRequirement), t => new PlayerLeaguePredicate((PlayerLeagueLevelRequirement)t) },
		{ typeof(PlayerLevelRequirement), t => new PlayerLevelPredicate((PlayerLevelRequirement)t) },
		{ typeof(ProfileRequirement), t => new ProfilePredicate((ProfileRequirement)t) },
		{ typeof(QuestStateRequirement), t => new QuestStatePredicate((QuestStateRequirement)t) },
		{ typeof(ResourceRequirement), t => new ResourcePredicate((ResourceRequirement)t) },
	};

	/// <summary>
	/// The predicate for the requirement's type; null for no requirement.
	/// </summary>
	public static BasePredicate Create(RequirementTemplate requirement)
	{
		if (requirement == null)
		{
			return null;
		}
		Func<RequirementTemplate, BasePredicate> factory;
		if (!factories.TryGetValue(requirement.GetType(), out factory))
		{
			Logger.WarnCh("requirements", "No predicate for requirement " + requirement.GetType().Name + " " + requirement.id);
			return new FalseDummyPredicate(Lang.Tran("requirement-unknown", "Not available"));
		}
		return factory(requirement);
	}

	public abstract bool Evaluate(RequirementContext context);

	/// <summary>
	/// The override decides for any predicate it gives an answer for; the others evaluate as usual.
	/// </summary>
	public virtual bool Evaluate(RequirementContext context, Func<RequirementContext, BasePredicate, bool?> overrideRequirement)
	{
		bool? result = overrideRequirement == null ? null : overrideRequirement(context, this);
		return result.HasValue ? result.Value : Evaluate(context);
	}

	/// <summary>
	/// Evaluates as if every predicate of type T were met.
	/// </summary>
	public virtual bool EvaluateIgnoring<T>(RequirementContext context) where T : BasePredicate
	{
		return this is T || Evaluate(context);
	}

	public virtual string GetShortMessage(RequirementContext context)
	{
		return Lang.Tran("requirement-not-met", "Requirement not met");
	}

	public virtual string GetDescription(RequirementContext context)
	{
		return GetShortMessage(context);
	}

	public virtual int GetGoalProgress()
	{
		return 1;
	}

	public virtual int GetCurrentProgress(RequirementContext context)
	{
		return Evaluate(context) ? 1 : 0;
	}

	public virtual string GetId()
	{
		return Template == null ? GetType().Name : Template.id;
	}

	public abstract RequirementTemplate Template { get; }

	/// <summary>
	/// Explains the unmet requirement in a dialog; the callback hears whether the player went on.
	/// </summary>
	public virtual void Act(RequirementContext context, Action<RequirementActionResult> callback)
	{
		RequirementDialogData data = new RequirementDialogData();
		data.Title = GetShortMessage(context);
		data.Desc = GetDescription(context);
		data.CTA = Lang.Tran("button-ok", "OK");
		data.Callback = actioned =>
		{
			if (callback != null)
			{
				callback(new RequirementActionResult { Cancelled = true });
			}
		};
		RequirementDialog.Show(data);
	}

	public virtual void ActSuccess(RequirementContext context, Action<RequirementActionResult> callback)
	{
		if (callback != null)
		{
			callback(new RequirementActionResult { Success = true });
		}
	}

	/// <summary>
	/// Registers a recheck to run when what the predicate depends on changes by itself (time,
	/// context); most depend on nothing of the kind.
	/// </summary>
	public virtual void AttachUserRecheck(Action recheck)
	{
	}

	public virtual void DetachUserRecheck(Action recheck)
	{
	}
}
