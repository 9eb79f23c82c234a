/*
 * Static entry points that turn requirement templates, resource costs, buildings and troops into
 * predicates, combine them with a logical AND, and evaluate them against a context. Eval and
 * EvalWithOverride produce an EvalResult. Its Act runs the predicate's success action when the
 * check passed, or its failure action, which may show a dialog, when it did not. Callers either
 * stop at Passed or chain Act to receive a RequirementActionResult through their callback. A null
 * predicate or template counts as passed.
 */
using System;
using System.Collections;

using com.torvinex.wolf.config;
using System.Collections.Generic;
using UnityEngine;
using JsonFx.Json;
using System.Linq;

public static class Requirements 
{
    public static void Act(Resource cost, Action<RequirementActionResult> callback)
    {
        // A single cost is checked as its own predicate, with no HasCost filtering.
        Eval(ResourcePredicate.Create(cost)).Act(callback);
    }

    public static void Act(IEnumerable<Resource> costs, Action<RequirementActionResult> callback)
    {
        Act(costs.GetEnumerator(), callback);
    }

    public static void Act(IEnumerator<Resource> costs, Action<RequirementActionResult> callback)
    {
        List<BasePredicate> predicateList = new List<BasePredicate>();
        // Costs for which HasCost is false are dropped. Each remaining cost becomes a separate
        // predicate, not combined the way AddMultiCosts does.
        while (costs.MoveNext())
        {
            if (costs.Current.HasCost())
            {
                predicateList.Add(ResourcePredicate.Create(costs.Current));
            }
        }
        Eval(PredicateCombinator.CreateAnd(predicateList)).Act(callback);
    }

    public static void Act(RequirementTemplate requirement, IEnumerable<Resource> costs, Action<RequirementActionResult> callback)
    {
        List<BasePredicate> predicateList = new List<BasePredicate>();
        
        if (requirement != null)
        {
            predicateList.Add(BasePredicate.Create(requirement));
        }
        
        // Costs are checked against the session profile, and the optional requirement is evaluated
        // alongside them in one AND.
        Requirements.AddMultiCosts(predicateList, costs, Session.Instance.Profile);
        if (predicateList.Count > 0)
        {
            Eval(PredicateCombinator.CreateAnd(predicateList)).Act(callback);
        }
        else if (callback != null)
        {
            callback(new RequirementActionResult()
                {
                    Success = true
                });
        }
    }

    // Building act
    public static void Act(BuildingTemplate buildingTemplate, Action<RequirementActionResult> callback, int resourceMultiplier = 1)
    {
        RequirementContext context = new RequirementContext(Session.Instance.Profile, buildingTemplate);
        BasePredicate predicate = GetBuildingPredicate(buildingTemplate, context.Profile, true, resourceMultiplier);
        // With this device setting on, the predicate is dropped, so Eval passes and Act reports
        // Success without checking or charging anything.
        if (DeviceSettings.SkipReqs)
        {
            predicate = null;
        }
        Eval(predicate, context).Act(callback);
    }

    // Building eval
    public static BasePredicate GetBuildingPredicate(BuildingTemplate buildingTemplate, PlayerProfile profile, bool includeResourceCosts = true, int resourceMultiplier = 1)
    {
        List<BasePredicate> predicateList = new List<BasePredicate>();
        predicateList.Add(BasePredicate.Create(buildingTemplate.requirement));

        if (buildingTemplate.level == 1 && buildingTemplate.type != BuildingType.CASTLE)
        {
            // For a first-level (non-castle) building, check the player's Castle Level against the available quantities
            int baseBuildingCount = TileWorldUtils.CanBuildAnotherAtCastleLevel(profile.World, buildingTemplate);
            // A zero count adds no castle-level check; any other count is handed to
            // CastleLevelPredicate unchanged.
            if (baseBuildingCount != 0)
            {
                predicateList.Add(new CastleLevelPredicate(baseBuildingCount));
            }
        }

        // The builder need is expressed as a FreeBuilderRequirement, so a shortage gets that
        // predicate's skip-or-explain dialog.
        if (buildingTemplate.requiresBuilder > 0u)
        {
            predicateList.Add(BasePredicate.Create(new FreeBuilderRequirement(Config.Root)
                {
                    numberOfBuilders = buildingTemplate.requiresBuilder
                }));
        }

        if (includeResourceCosts)
        {
            // resourceMultiplier is passed to Create for the first cost and for any cost that
            // cannot be combined.
            AddMultiCosts(predicateList, buildingTemplate.costs, profile, resourceMultiplier);
        }

        return PredicateCombinator.CreateAnd(predicateList);
    }

    public static BasePredicate GetCostsPredicate(Resource[] costs, PlayerProfile profile, int resourceMultiplier = 1)
    {
        List<BasePredicate> predicateList = new List<BasePredicate>();
        AddMultiCosts(predicateList, costs, profile, resourceMultiplier);
        return PredicateCombinator.CreateAnd(predicateList);
    }

    /// <summary>
    /// Finds the workshop needed to upgrade a troop; a limit applies when its troop class matches
    /// and its maxLevel is at least the troop's level. The first match builds a requirement for 1
    /// to 100 buildings on the uti-workshop path at or above that limit's workshop level. Later
    /// matches lower the minimum to the smallest such level. A matching limit without a workshop
    /// returns null, meaning no workshop check, even if a requirement was already built.
    /// </summary>
    private static BuildingPredicate GetTroopWorkshopPredicate(TroopTemplate troopTemplate)
    {
        BuildingPredicate buildingPredicate = null;
        IntRange workshopRangeGlobal = null;
        foreach (TroopUpgradeLimit troopUpgradeLimit in Config.Shared.troopUpgradeLimits)
        {
            if (troopUpgradeLimit.troopClass == troopTemplate.GetTroopClass() && troopTemplate.level <= troopUpgradeLimit.maxLevel)
            {
                if (troopUpgradeLimit.workshop == null)
                {
                    buildingPredicate = null;
                    break;
                }
                if (buildingPredicate == null)
                {
                    workshopRangeGlobal = new IntRange
                    {
                        min = troopUpgradeLimit.workshop.level,
                        max = 9999
                    };
                    BuildingRequirement workshopRequirement = new BuildingRequirement
                    {
                        quantityRequired = new IntRange
                        {
                            min = 1,
                            max = 100
                        },
                        selector = new BuildingSelector
                        {
                            levelRange = workshopRangeGlobal,
                            upgradePath_id = "uti-workshop"
                        }
                    };
                    buildingPredicate = (BuildingPredicate)BasePredicate.Create(workshopRequirement);
                }
                else if (troopUpgradeLimit.workshop.level < workshopRangeGlobal.min)
                {
                    // workshopRangeGlobal is the same IntRange object placed in the selector
                    // above, so this changes that selector's range. Example: matches with workshop
                    // levels 5 then 3 end with a minimum of 3.
                    workshopRangeGlobal.min = troopUpgradeLimit.workshop.level;
                }
            }
        }
        return buildingPredicate;
    }

    /// <summary>
    /// Extension method. Costs with an amount of zero or less are skipped, and each remaining cost
    /// becomes a separate predicate.
    /// </summary>
    public static BasePredicate GetTroopPredicate(this TroopTemplate troopTemplate, PlayerProfile profile, bool includeResourceCosts = true, bool includeWorkshop = true)
    {
        List<BasePredicate> predicates = new List<BasePredicate>();
        if (includeWorkshop)
        {
            BuildingPredicate troopWorkshopPredicate = GetTroopWorkshopPredicate(troopTemplate);
            if (troopWorkshopPredicate != null)
            {
                predicates.Add(troopWorkshopPredicate);
            }
        }
        if (includeResourceCosts)
        {
            predicates.AddRange(from r in troopTemplate.costs
                where r.amount > 0
                select (BasePredicate)ResourcePredicate.Create(r));
        }
        return PredicateCombinator.CreateAnd(predicates);
    }

    // Combines the resource costs that can be paid within the same profile into one predicate; the others get their own.
    private static void AddMultiCosts(List<BasePredicate> predicateList, IEnumerable<Resource> costs, PlayerProfile profile, int resourceMultiplier = 1)
    {
        var validCosts = costs.Where(ConfigUtils.HasCost).ToArray();

        // The first valid cost seeds the combined predicate. Each later cost either joins it or,
        // when AddSecondResourceIfCombinable refuses, gets its own predicate. Example: with costs
        // A, B and C where only B combines, the result is one predicate for A and B plus one for
        // C, and the combined one is added last.
        ResourcePredicate combinedPredicate = ResourcePredicate.Create(validCosts.FirstOrDefault(), resourceMultiplier);
        foreach (var cost in validCosts.Skip(1))
        {
            if (!combinedPredicate.AddSecondResourceIfCombinable(cost, profile))
            {
                var resourcePredicate = ResourcePredicate.Create(cost, resourceMultiplier);
                predicateList.Add(resourcePredicate);
            }
        }
        predicateList.Add(combinedPredicate);
    }

    // The backwards compatible actor
    public static void Act(RequirementTemplate requirement, Action<RequirementActionResult> callback)
    {
        if (requirement == null)
        {
            // Short-circuit evaluation if the requirement is null.
            if (callback != null)
            {
                callback(new RequirementActionResult()
                    {
                        Success = true
                    });
            }
        }
        else
        {
            Eval(BasePredicate.Create(requirement)).Act(callback);
        }
    }

    // The backwards compatible evaler
    public static bool Eval(RequirementTemplate template)
    {
        return template == null || Eval(BasePredicate.Create(template)).Passed;
    }

    public static bool EvalWithOverride(RequirementTemplate template, Func<RequirementContext, BasePredicate, bool?> overrideRequirement)
    {
        return template == null || EvalWithOverride(BasePredicate.Create(template), overrideRequirement).Passed;
    }

    /// <summary>
    /// Every template must pass. Evaluation stops at the first failure, and a null or empty list
    /// passes.
    /// </summary>
    public static bool Eval(IList<RequirementTemplate> templates)
    {
        if (templates != null)
        {
            foreach (RequirementTemplate template in templates)
            {
                if (!Eval(template))
                {
                    return false;
                }
            }
        }
        return true;
    }

    // The context-full building executor.
    public static EvalResult EvalBuilding(RequirementContext context)
    {
        List<BasePredicate> predicateList = new List<BasePredicate>();
        var building = (BuildingTemplate)context.Target;

        int baseBuildingCount = TileWorldUtils.CanBuildAnotherAtCastleLevel(context.Profile.World, building);
        if (baseBuildingCount != 0)
        {
            predicateList.Add(new CastleLevelPredicate(baseBuildingCount));
        }

        if (building.requirement != null)
        {
            predicateList.Add(BasePredicate.Create(building.requirement));
        }

        AddMultiCosts(predicateList, building.costs, context.Profile);

        return Eval(PredicateCombinator.CreateAnd(predicateList), context);
    }

    public static RequirementContext CreateDefaultContext()
    {
        return new RequirementContext();
    }

    // Evaluator with an override, based on a user-created context:
    public static EvalResult EvalWithOverride(BasePredicate predicate, Func<RequirementContext, BasePredicate, bool?> overrideRequirement, RequirementContext context = null)
    {
        if (context == null)
        {
            context = CreateDefaultContext();
        }

        bool check = (predicate == null);
        if (!check)
        {
            check = predicate.Evaluate(context, overrideRequirement);
        }

        return new EvalResult(predicate, check, context);
    }

    // Main evaluator based on a user-created context:
    public static EvalResult Eval(BasePredicate predicate, RequirementContext context = null)
    {
        if (context == null)
        {
            context = CreateDefaultContext();
        }

        bool check = (predicate == null);
        if (!check)
        {
            check = predicate.Evaluate(context);
        }

        return new EvalResult(predicate, check, context);
    }

    /// <summary>
    /// Keeps the evaluated predicate, the outcome and the context together, so Act and
    /// GetShortMessage run against the same context that produced Passed.
    /// </summary>
    public struct EvalResult
    {
        private BasePredicate Predicate;
        private IRequirementFailure RequirementFailure;

        public bool Passed;
        public RequirementContext Context;

        public EvalResult(BasePredicate predicate, bool passed, RequirementContext context)
        {
            Predicate = predicate;
            // The predicate itself also serves as the failure source for GetShortMessage.
            RequirementFailure = predicate;
            Passed = passed;
            Context = context;
        }

        /// <summary>
        /// Without a predicate, Act can only report a bare success or a cancellation.
        /// </summary>
        public EvalResult(IRequirementFailure requirementFailure, bool passed, RequirementContext context)
        {
            Predicate = null;
            RequirementFailure = requirementFailure;
            Passed = passed;
            Context = context;
        }

        public void Act(Action<RequirementActionResult> callback)
        {
            if (Passed)
            {
                if (Predicate != null)
                {
                    Predicate.ActSuccess(Context, callback);
                }
                else if (callback != null)
                {
                    callback(new RequirementActionResult()
                        {
                            Success = true
                        });
                }
            }
            else
            {
                // On failure, control passes to the predicate's Act, which for a free-builder
                // shortfall shows a dialog and calls back later. With no predicate, the caller
                // gets Cancelled set to true.
                if (Predicate != null)
                {
                    Predicate.Act(Context, callback);
                }
                else if (callback != null)
                {
                    callback(new RequirementActionResult()
                        {
                            Cancelled = true
                        });
                }
            }
        }

        public bool IsCostRelatedRequirementOnly()
        {
            return Predicate.EvaluateIgnoring<ResourcePredicate>(Context);
        }

        public string GetShortMessage()
        {
            // Returns null when there is no failure source.
            return RequirementFailure == null ? null : RequirementFailure.GetShortMessage(Context);
        }

    }
}

/// <summary>
/// Both flags default to false, so a result with neither set is a plain failure.
/// </summary>
public class RequirementActionResult
{
    public bool Success;
    public bool Cancelled;
}
