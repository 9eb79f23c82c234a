/*
 * Fetches a war rival's base for scouting and opens it in a visit world, or reports the failure.
 * StartVisitCoroutine stores the rival clide, the contest node id, an optional exit callback and
 * the upgrading-state flag, then runs GetAndVisitCoroutine on the session. The Execute(req)
 * override sends the clide and node id as the scout request. When offline with mocked comms, the
 * player's own village is shown instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using wolf = com.torvinex.wolf.commands;
using com.torvinex.wolf.model;

namespace comms
{

    public class ScoutWarRivalCommand : WolfServiceCommand
    {
        public string clide;
        public string nodeId;
        /// <summary>
        /// Copied to the visit setup as CanHaveUpgradingState; it defaults to false.
        /// </summary>
        public bool canHaveUpgradingState;

        protected override void Execute (wolf.WolfServiceReq req)
        {

			req.scoutWarRival = new wolf.ReqScoutWarRival {
                clide = clide,
                contestNodeId = nodeId
            };

        }

        /// <summary>
        /// May be null; it is passed to the visit setup, and after a failed scout it runs once the
        /// failure dialog closes.
        /// </summary>
        Action ExitOverride;

        public static Coroutine StartVisitCoroutine(string clide, string nodeId, Action exitOverride = null, bool canHaveUpgradingState = false)
        {
            var cmd = new ScoutWarRivalCommand { clide = clide, nodeId = nodeId, ExitOverride = exitOverride, canHaveUpgradingState = canHaveUpgradingState};
            return Session.Instance.StartCoroutine(cmd.GetAndVisitCoroutine());
        }

        protected IEnumerator GetAndVisitCoroutine()
        {
            var result = new WolfServiceResult();
            // The request starts before the transition is shown, and its result is polled once per
            // frame.
            Session.Instance.StartCoroutine(Execute(result));
            var transition = Transition.Show(TransitionType.Default);
            while (!result.Finished) {
                yield return null;
            }

			// This is null when there was no response or it held no scout data.
			wolf.RespScoutWarRival scoutResp = result.Response == null ? null : result.Response.scoutWarRival;
            if (result.Offline) {
                // With mocked comms, an offline result opens the current user's own layout and
                // profile instead of an error.
                if (DeviceSettings.MockedComms) {
                    // Mocked comms: just send them visiting their own village
                    var profile = UserProfile.Current;
                    var setup = new VisitWorldSetup(profile.World.Setup.Layout, profile);
                    setup.ExitOverride = ExitOverride;
                    setup.CanHaveUpgradingState = canHaveUpgradingState;
                    setup.ShowVisitedPlayerProfileDialog = false;
                    Session.Instance.Scenes.GoToWorldSetup(setup);
                }
                else{
                    OfflineUtils.ShowOfflineDialog();
                }
            }
			else if (scoutResp != null && scoutResp.player != null)
            {
                // The visit is built from the returned player's village layout and a profile
                // filled from the same player data.
                var profile = new PlayerProfile();
                profile.PopulateFromTO(scoutResp.player, false, true);
				var setup = new VisitWorldSetup (scoutResp.player.villageLayout, profile);
                    setup.ExitOverride = ExitOverride;
                    setup.CanHaveUpgradingState = canHaveUpgradingState;
                    setup.ShowVisitedPlayerProfileDialog = false;
                Session.Instance.Scenes.GoToWorldSetup(setup);
            } else {
                // Any non-offline result without player data shows this dialog, and the exit
                // callback waits until the dialog closes.
                var dialog = BasicDialog.Show(new BasicDialog.DialogData
                    {
                        Headline = Lang.Tran("visitwarnode-fail-headline", "Failed to scout"),
                        Title = Lang.Tran("visitwarnode-fail-title", "Failed to scout"),
                        Body = Lang.Tran("visitwarnode-fail-body", "Unable to scout base")
                    });
                dialog.Closed += (SABaseDialog obj) => {
                    if (ExitOverride != null) {
                        ExitOverride();
                    }
                };
            }
            // Released on every branch, right after the scene change or dialog has been started.
            transition.Release();
        }
    }
}
