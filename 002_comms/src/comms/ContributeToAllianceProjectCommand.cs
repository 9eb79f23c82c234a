/*
 * Sends a resource contribution to an alliance project. Request shows a quick-load transition and
 * runs the command directly with response and offline callbacks. Execute spends the amount
 * locally, using the template's required resource type. HandleResponse runs the base handler
 * before it releases the transition.
 */
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using UnityEngine;
using System;

namespace comms
{
    internal class ContributeToAllianceProjectCommand : WolfServiceCommand
    {
        private Transition.Lock transitionLock;
        private AllianceProjectTemplate template;
        private int amount;
        private long contributionTime;

        public static void Request(AllianceProjectTemplate template, int amount, long contributionTime, Action<WolfServiceResp> onResponse, Action onOffline)
        {
            ContributeToAllianceProjectCommand relay = new ContributeToAllianceProjectCommand();
            relay.transitionLock = Transition.Show(TransitionType.QuickLoad);
            relay.template = template;
            relay.amount = amount;
            relay.contributionTime = contributionTime;
            relay.Execute(onResponse, onOffline);
        }

        protected override void Execute(WolfServiceReq req)
        {
            req.contributeToAllianceProject = new ReqContributeToAllianceProject
            {
                amount = amount,
                projectTemplateId = template.id,
                contributionTime = contributionTime
            };
            // A zero or negative amount spends nothing, but the request is still sent.
            if (amount > 0)
            {
                StoredResources resources = Session.Instance.Profile.Resources;
                resources.Spend(template.resourceRequired.type, amount);
            }
        }

        internal override void HandleResponse(WolfServiceResp resp)
        {
            base.HandleResponse(resp);
            // Released after the base handler, so the transition stays up while the base handler
            // runs.
            transitionLock.Release();
        }
    }
}
