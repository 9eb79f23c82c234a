/*
 * Checks whether enough builders are free and, when not, prepares a dialog for the shortfall. Act
 * finds the building whose work finishes soonest and offers to pay hard currency to skip that work
 * through Requirements.Act. With nothing under construction, the dialog only states the builder
 * count. An analytics event sharing a transaction id is sent before the dialog, and the caller's
 * callback fires from the dialog's response.
 */
using System;

using comms;
using com.torvinex.wolf.config;
using System.Collections.Generic;
using UnityEngine;
using JsonFx.Json;

internal class FreeBuilderPredicate : Predicate<FreeBuilderRequirement>
{
    public FreeBuilderPredicate(FreeBuilderRequirement requirement)
        : base(requirement)
    {

    }

    public override bool Evaluate(RequirementContext context)
    {
        // A missing piece of the context or an absent template logs a warning and fails the check
        // instead of throwing.
        if (context != null
            && context.Profile != null
            && context.Profile.EntitiesOwner != null
            && template != null)
        {

            EntityOwner owner = context.Profile.EntitiesOwner;

            int buildersInUse = owner.NumBuildersInUse;
            int buildersTotal = owner.NumBuilders;
            long buildersRequired = template.numberOfBuilders;

            // The int plus long sum is computed as a long. Example: 2 in use, 1 required and 3
            // total gives 3 <= 3 and passes; with 2 total it fails.
            return buildersInUse + buildersRequired <= buildersTotal;
        }

        Logger.Warn("Couldn't evaluate free builder predicate with context " + context + " and template " + template);

        return false;
    }

    public override string GetShortMessage(RequirementContext context)
    {
        return Lang.Tran("no-free-builders", "No available builders");
    }

    public override void Act(RequirementContext context, Action<RequirementActionResult> callback)
    {
        RequirementDialogData req = new RequirementDialogData();
        req.Title = GetShortMessage(context);

        WorldEntities entities = context.Profile.World.Entities;
        string clideValue = Session.Instance.Profile.Clide;
        string dashValue = "-";

        int j;
        int maxInc;
        TileEntity tileEntity;
        string itemId;
        Dictionary<string, string> Dict;
        string itemGroup;

        DateTime nowThing = DateTime.UtcNow;
        // The analytics event and the skip command must share this id. It is the Clide value, a
        // dash, and the current UTC time as file-time ticks.
        string transactionTrackingId = clideValue + dashValue + nowThing.ToFileTimeUtc();
        TileEntity earliestFinishing = null;
        for (j = 0, maxInc = entities.Entities.Count; j < maxInc; j++)
        {

            tileEntity = entities.Entities[j];
            if (tileEntity.Building != null && tileEntity.Building.WorkInProgress)
            {
                // The strict comparison keeps the first entity in list order when finish times
                // tie.
                if (earliestFinishing == null || tileEntity.Building.WorkFinishTime < earliestFinishing.Building.WorkFinishTime)
                {
                    earliestFinishing = tileEntity;
                }
            }
        }

        if (earliestFinishing != null)
        {
            // Upgrade is tested before removal, so a building flagged as both gets the upgrade
            // text.
            if (earliestFinishing.Building.BeingUpgraded)
            {
                req.Desc = Lang.Tran("finish-building-upgrade", new Dictionary<string, string>() { { "BuildingName", Lang.Tran(earliestFinishing.Template.GetName()) } }, "Finish upgrading [BuildingName]?"); 
            } 
            else if (earliestFinishing.Building.BeingRemoved)
            {
                req.Desc = Lang.Tran("finish-building-removal", new Dictionary<string, string>() { { "BuildingName", Lang.Tran(earliestFinishing.Template.GetName()) } }, "Finish removing [BuildingName]?"); 
            } 
            else 
            {
                req.Desc = Lang.Tran("finish-building-building", new Dictionary<string, string>() { { "BuildingName", Lang.Tran(earliestFinishing.Template.GetName()) } }, "Finish building [BuildingName]?");
            }
            
            req.CTA = Lang.Tran("button-skip", "Skip");
            // The lambda reads req.ResourceCost only when the player answers. It therefore sees
            // the cost assigned below, even though that assignment comes later in the code.
            req.Callback = (actioned =>
                {
                    if (actioned)
                    {
                        Logger.InfoCh("UI", "Cost = " + JsonWriter.Serialize(req.ResourceCost));
                        Requirements.Act(req.ResourceCost, (result) =>
                        {
                            // The skip command starts only after payment succeeds, and the caller
                            // receives the payment result either way.
                            if (result.Success)
                            {
                                PayToSkipBuildingWorkCommand c = new PayToSkipBuildingWorkCommand(earliestFinishing.Building, transactionTrackingId);
                                c.StartSequence(); 
                            } else {
                                Logger.InfoCh("UI", "Failed requirements for " +  JsonWriter.Serialize(req.ResourceCost));
                            }
                            callback(result);
                        });

                    } else
                    {
                        // Declining reports a cancellation, not a plain failure.
                        callback(new RequirementActionResult() { Cancelled = true, Success = false});  
                    }
                });
            // The price is the skip cost of the chosen building's current work, charged in hard
            // currency.
            req.ResourceCost = ConfigUtils.CreateResource(ResourceType.HARD_CURRENCY, earliestFinishing.Building.GetSkipWorkCost());

        }
        else
        {
            // This branch is reached when nothing is under construction, so the dialog can only
            // explain the builder count. Example: 3 builders selects the default text with
            // NumBuilders = 3.
            int totalBuilders = context.Profile.EntitiesOwner.NumBuilders;

            Dict = new Dictionary<string, string>() { { "NumBuilders", totalBuilders.ToString() } };
            switch (totalBuilders)
            {
                case 0:
                    req.Desc = Lang.Tran("you-have-no-builders", Dict, "You have no builders!");
                    break;

                case 1:
                    req.Desc = Lang.Tran("you-only-have-1-builder", Dict, "You only have one builder!");
                    break;

                case 2:
                    req.Desc = Lang.Tran("you-only-have-2-builders", Dict, "You only have two builders!");
                    break;

                default:
                    req.Desc = Lang.Tran("you-only-have-n-builders", Dict, "You only have [NumBuilders] builders!");
                    break;
            }

            req.CTA = Lang.Tran("button-ok");
            // This dialog is only informational: Success stays false, and Cancelled is true when
            // the player dismisses it instead of confirming.
            req.Callback = (actioned =>
                {
                    callback(new RequirementActionResult()
                        {
                            Cancelled = !actioned
                        });
                });
        }

        itemId = ConfigUtils.GetId(context);
        itemGroup = Analytics.GetIGGroup(context);
        // The event is sent before the dialog, so it records every shortfall shown, whatever the
        // player then picks.
        Analytics.TrackEvent(
            "ig.insufficient",
            new Dictionary<string, string>()
            {
                { "ig_item", itemId },
                { "ig_currency_quantity_spend", "1" },
                { "ig_currency_type_spend", "Builder" },
                { "ig_item_group", itemGroup },
                { "transaction_id", transactionTrackingId }
            });

        RequirementDialog.Show(req);
    }
}
