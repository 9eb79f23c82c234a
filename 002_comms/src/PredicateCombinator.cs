/*
 * Combines predicates with AND. Construction keeps the non-null ones in order, and evaluation
 * walks them to find the first that fails. Messages, descriptions and Act all pass to that first
 * failing predicate. ActSuccess runs each predicate's success action in turn through callbacks,
 * then the base success action. An empty combinator always passes and gives null messages.
 */
using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;

/// <summary>
/// Several predicates that must all be met: the first one that is not speaks and acts for the
/// whole.
/// </summary>
public class PredicateCombinator : BasePredicate
{
	private readonly List<BasePredicate> predicates = new List<BasePredicate>();

	public static PredicateCombinator CreateAnd(IEnumerable<BasePredicate> predicates)
	{
		PredicateCombinator combinator = new PredicateCombinator();
		foreach (BasePredicate predicate in predicates)
		{
			if (predicate != null)
			{
				combinator.predicates.Add(predicate);
			}
		}
		return combinator;
	}

	public override bool Evaluate(RequirementContext context)
	{
		return FirstFailing(context, null) == null;
	}

	public override bool Evaluate(RequirementContext context, Func<RequirementContext, BasePredicate, bool?> overrideRequirement)
	{
		// An override can decide for the whole combinator. When it returns null, each child is
		// evaluated with the same override passed down.
		bool? result = overrideRequirement == null ? null : overrideRequirement(context, this);
		return result.HasValue ? result.Value : FirstFailing(context, overrideRequirement) == null;
	}

	public override bool EvaluateIgnoring<T>(RequirementContext context)
	{
		// Every child must pass while ignoring T, and the search does not stop at the first
		// failure; an empty list gives true.
		return predicates.TrueForAll(p => p.EvaluateIgnoring<T>(context));
	}

	public override string GetShortMessage(RequirementContext context)
	{
		BasePredicate failing = FirstFailing(context, null);
		// Null when every child passes.
		return failing == null ? null : failing.GetShortMessage(context);
	}

	public override string GetDescription(RequirementContext context)
	{
		BasePredicate failing = FirstFailing(context, null);
		return failing == null ? null : failing.GetDescription(context);
	}

	public override RequirementTemplate Template
	{
		// No single template stands for the combination.
		get { return null; }
	}

	public override void Act(RequirementContext context, Action<RequirementActionResult> callback)
	{
		BasePredicate failing = FirstFailing(context, null);
		if (failing != null)
		{
			// Only the first failing predicate acts; the others are left alone.
			failing.Act(context, callback);
		}
		else
		{
			ActSuccess(context, callback);
		}
	}

	/// <summary>
	/// Each predicate acts on success in turn; a cancel or failure stops the chain and is passed on.
	/// </summary>
	public override void ActSuccess(RequirementContext context, Action<RequirementActionResult> callback)
	{
		ActSuccessFrom(0, context, callback);
	}

	private void ActSuccessFrom(int index, RequirementContext context, Action<RequirementActionResult> callback)
	{
		// Example with two children: index 0 succeeds, so index 1 runs; when it succeeds, index 2
		// is at least Count and base.ActSuccess finishes. A failure at index 0 is reported, and
		// index 1 never runs.
		if (index >= predicates.Count)
		{
			base.ActSuccess(context, callback);
			return;
		}
		predicates[index].ActSuccess(context, result =>
		{
			if (result.Success)
			{
				ActSuccessFrom(index + 1, context, callback);
			}
			else if (callback != null)
			{
				// A failed result with no callback ends the chain without a report.
				callback(result);
			}
		});
	}

	public override void AttachUserRecheck(Action recheck)
	{
		// The same recheck goes to every child, so a change in any one of them calls it;
		// DetachUserRecheck needs the same delegate to remove it.
		predicates.ForEach(p => p.AttachUserRecheck(recheck));
	}

	public override void DetachUserRecheck(Action recheck)
	{
		predicates.ForEach(p => p.DetachUserRecheck(recheck));
	}

	private BasePredicate FirstFailing(RequirementContext context, Func<RequirementContext, BasePredicate, bool?> overrideRequirement)
	{
		// Children are evaluated in insertion order, and the search stops at the first false.
		return predicates.Find(p => !p.Evaluate(context, overrideRequirement));
	}
}
