/*
 * Shared base for contest-start RPCs. A subclass supplies the contest and reads its own status and
 * contest data from the response through the two abstract methods. StartContestCoroutine sends the
 * request behind a quick-load transition and then, depending on the status, updates live contest
 * state, reports analytics or shows a failure dialog.
 */
using System.Collections.Generic;
using com.torvinex.wolf;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using System.Collections;


namespace comms
{
    public abstract class StartContestCommand : WolfServiceCommand
    {
        private const float DEFAULT_DURATION = 30f;

        protected ContestTemplate contest;

        /// <summary>
        /// Subclasses pick their status and contest out of their own part of the response.
        /// </summary>
        protected abstract StartStatus getStatus(WolfServiceResp resp);

        protected abstract ContestTO getContest(WolfServiceResp resp);

        protected StartContestCommand() : base()
        {
        }

        /// <summary>
        /// Reports this command as an RPC to the base class.
        /// </summary>
        internal override bool isRPC
        {
            get
            {
                return true;
            }
        }

        protected IEnumerator StartContestCoroutine()
        {

            Transition.Lock transition = Transition.Show(TransitionType.QuickLoad);

            WolfServiceResult result = new WolfServiceResult();
            // Waits for the request to finish. The transition is released before the offline
            // dialog or any result dialog appears.
            yield return Session.Instance.StartCoroutine(this.Execute(result));
            transition.Release();

            if (result.Offline)
            {
                OfflineUtils.ShowOfflineDialog();
            }
            else if (result.Response != null)
            {
                WolfServiceResp resp = result.Response;
                ContestTO contestTO = getContest(resp);
                StartStatus status = getStatus(resp);


                // Contest state is updated whenever the response carries a contest, even when the
                // status is a failure.
                if (contestTO != null)
                {
                    Session.Instance.Contests.UpdateState(contestTO, ContestStateUpdatePeriod.Live);
                }

                if (status == StartStatus.started)
                {
                    Analytics.TrackEvent("contest.declare", new Dictionary<string, string>()
                        {
                            {"pv_contest", contest.id},
                            {"pv_contest_type", contest.type.ToString()}
                        });
                }
                else if (status == StartStatus.alreadyStarted)
                {
                    Logger.InfoCh("contests", "Contest already started (by someone else?): " + contest);
                }
                else
                {
                    // The failure key is the lowercased status name appended to a fixed prefix.
                    // When no translation exists for that key, the generic "start-contest-fail"
                    // text is used.
                    string langkey = "start-contest-fail-" + status.ToString().ToLower();
                    Logger.WarnCh("contests", "Contest start failed langkey = " + langkey);
                    BasicDialog.Show(new BasicDialog.DialogData("title-headline-2")
                    {
                        Title = Lang.Tran("start-contest-fail-title", "Tournament"),
                        Headline = Lang.Tran("start-contest-fail-headline", "Sorry!"),
                        Body = Lang.HasTran(langkey) ? Lang.Tran(langkey) : Lang.Tran("start-contest-fail", "Failed")
                    });

                }
            }
        }
    }
}
