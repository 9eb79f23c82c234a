/*
 * Joins the player to an alliance. A queued request carries the alliance id, and when the response
 * names an alliance, that alliance is copied into local session state. Alliance chats are cleared
 * while the request is being built, before the server answers.
 */
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using UnityEngine;

namespace comms
{
    public class ClaimMembershipCommand : WolfServiceCommand
    {
        private string allianceId;

        public static void CreateAndEnqueue(string allianceId)
        {
            var command = new ClaimMembershipCommand();
            command.allianceId = allianceId;

            Session.Instance.Network.Enqueue(command);
        }

        protected override void Execute(WolfServiceReq req)
        {
            // Chats are cleared at send time, whatever the server later answers.
            Session.Instance.Chat.ClearAllianceChats();
            req.claimMembership = new ReqClaimMembership
            {
                allianceId = allianceId
            };
        }

        internal override void HandleResponse(WolfServiceResp resp)
        {
            var result = resp.claimMembership;
            // With a null alliance nothing local changes, and the base handler below still runs.
            if (result.alliance != null)
            {
                var profile = Session.Instance.Profile;
                var allianceTO = result.alliance;
                var alliance = Session.Instance.Alliances.PopulateFromTO(allianceTO, true);
                alliance.Members.Add(profile, AllianceUtils.GetDefaultRole());
                profile.Contests.PopulateFromTOs(result.contests);

                if (result.eventParticipation != null)
                {
                    // The single participation is wrapped in a one-element array because
                    // PopulateFromTOs takes an array.
                    var eventTO = new PointsEventParticipationTO[] { result.eventParticipation };
                    profile.EventPoints.PopulateFromTOs(eventTO);
                }
            }

            base.HandleResponse(resp);
        }
    }
}
