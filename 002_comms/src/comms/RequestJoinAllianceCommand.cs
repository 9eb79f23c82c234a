/*
 * Asks the server to let the player join an alliance, after collecting an optional message and
 * leaving any current alliance. StartCoroutine stores the alliance on a new command and runs
 * RequestJoinCoroutine on the session. That coroutine sets the message field, which the
 * Execute(req) override later sends with the alliance id. On success it queues a confirmation
 * dialog and records a REQUESTED membership request on the profile. A full alliance or any other
 * failure shows a toast, and a missing response shows the offline dialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using wolf = com.torvinex.wolf.commands;
using com.torvinex.wolf.model;
using UnityEngine;

namespace comms
{

    public class RequestJoinAllianceCommand : WolfServiceCommand
    {
		internal override bool isRPC
        {
            get { return true; }
        }

        Alliance alliance;
        /// <summary>
        /// Filled in by RequestJoinCoroutine before the request is sent; it is empty for open
        /// alliances.
        /// </summary>
        string message;

        public static Coroutine StartCoroutine(Alliance alliance)
        {
            var cmd = new RequestJoinAllianceCommand();
            cmd.alliance = alliance;
            return Session.Instance.StartCoroutine(cmd.RequestJoinCoroutine ());
        }

        IEnumerator RequestJoinCoroutine()
        {

            // Substitution values for the translated texts, keyed "alliance" with the alliance's
            // name.
            Dictionary<string, string> langDict = new Dictionary<string, string>()
            {
                {"alliance", alliance.Name},
            };
            {
                // Reset first, so open alliances, which skip the prompt, send an empty comment.
                message = string.Empty;
                if (alliance.Info.Type != AllianceTO.AllianceType.Open) {
                    var dialog = MessageEntryDialog.Show(
                        Lang.Tran("alliance-joinmsg-title", langDict, "Join"),
                        Lang.Tran("alliance-joinmsg-desc", langDict, "Give a message to [alliance]"),
                        Lang.Tran("alliance-joinmsg-send", langDict, "Send"));
                    // An empty message is allowed; the upper limit comes from config and is cast
                    // to int.
                    dialog.MinLength = 0;
                    dialog.MaxLength = (int)Config.Globals.maxRequestMembershipCommentLength;
                    while (!dialog.IsClosed) {
                        yield return null;
                    }
                    message = dialog.InputValue;
                    // If the dialog is closed without submitting, the coroutine ends and no
                    // request is sent.
                    if (!dialog.Submitted) {
                        yield break;
                    }
                }
                // A player who is already in an alliance must leave it first; if they are still a
                // member after the departure sequence, the join is abandoned.
                if (Session.Instance.MyAlliance != null) {
                yield return LeaveAllianceCommand.StartDepartureSequence(false);
                if (Session.Instance.MyAlliance != null) {
                    yield break;
                }
}
                // The transition covers only the server call and is released before any dialog or
                // toast is shown.
                var transition = Transition.Show(TransitionType.QuickLoad);
                var result = new WolfServiceResult();
                yield return Session.Instance.StartCoroutine (Execute (result));
                transition.Release ();

                // A null response is treated as being offline.
                if (result.Response != null) {
					wolf.RespRequestMembership allianceResp = result.Response == null ? null : result.Response.requestMembership;

					// Success queues the confirmation dialog for the HUD and stores a pending
					// request holding this alliance's id and name and the player's own clide.
					if (allianceResp != null && allianceResp.status == wolf.RespRequestMembership.RequestMembershipStatus.Success) {
                        Session.Instance.Queues.QueueCanvas(hud => {
                            AllianceRoleChangeDialog.ShowRequest(alliance.Name, alliance.Info.Flag);
                        });
						Session.Instance.Profile.MembershipRequest = new AllianceMembershipRequestTO {
							allianceId = alliance.Id,
							allianceName = alliance.Name,
							status = AllianceMembershipRequestTO.AllianceMembershipStatus.REQUESTED,
							clide = Session.Instance.Profile.Clide
						};
					}
					else if (allianceResp != null && allianceResp.status == wolf.RespRequestMembership.RequestMembershipStatus.Full) {
                        AlertToast.AddToRootUI(Lang.Tran("alliance-join-full", langDict, "There was a problem requesting to join this kingdom. Kingdom is at max capacity"), 10f);
                    }
                    else
                    {
                        // Any other status, or a response without requestMembership, ends up here.
                        AlertToast.AddToRootUI(Lang.Tran("alliance-join-fail", langDict, "There was a problem requesting to join this kingdom"), 10f);
                    }
                }
                else {
                    OfflineUtils.ShowOfflineDialog();
                }
            }
        }

        /// <summary>
        /// Sends the alliance id and the message gathered by RequestJoinCoroutine.
        /// </summary>
        protected override void Execute(wolf.WolfServiceReq req)
        {
			req.requestMembership = new wolf.ReqRequestMembership {
				allianceId = alliance.Id,
				comment = message
			};
        }

    }
}
