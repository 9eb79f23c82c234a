/*
 * Fetches a stored battle replay from the server and opens it as a replay world if its data is
 * complete and its config and engine versions match; otherwise it reports the failure. Callers go
 * through the static starters, which build a command holding the replay id and options and run
 * GetAndReplayCoroutine on the session. That coroutine starts the Execute(result) coroutine, polls
 * it until it finishes, and then picks a branch from the response. The Execute(req) override
 * supplies the replay fields of the request. In replays of an attack on the user, every failure
 * branch skips its dialog and invokes the same callback that a finished replay would use.
 */
using System;
using System.Collections;
using Wolf = com.torvinex.wolf.model;
using com.torvinex.wolf.commands;
using UnityEngine;

namespace comms
{

    public class ReplayAttackCommand : WolfServiceCommand
    {

        /// <summary>
        /// Names the replay to fetch by attacker clide, replay id and battle type; Execute copies
        /// these into the request.
        /// </summary>
        BattleReplayId replayId;
        /// <summary>
        /// May be null; it is invoked on failure branches of attacked-user replays and is also
        /// handed to the world setup as both the ended and the cancelled override.
        /// </summary>
        Action onFinishedReplay;
        /// <summary>
        /// Set to true only by StartUserBeingAttacked; when true, failures are silent and only run
        /// onFinishedReplay.
        /// </summary>
        bool isUserBeingAttackedReplay;
        /// <summary>
        /// Becomes the setup's CanShare; it stays false unless a caller of StartCoroutine passes
        /// true.
        /// </summary>
        bool allowSharing;

        /// <summary>
        /// Builds the replay id from the last defence's attacker clide, battle id and type, and
        /// sets a finish callback that goes to the home world and then runs the follow-up steps
        /// there.
        /// </summary>
        public static Coroutine StartUserBeingAttacked(Wolf.BattleResultTO lastDefence)
        {
            Action onFinished = delegate {
                Session.Instance.Scenes.GoToHomeWorld(() => {
                    // Both guards run inside the home-world callback; each step is skipped when
                    // the session, the configured rebuilding actions or the primary tile world is
                    // absent.
                    if (Session.Exists && Config.Shared.globals.baseRebuildingActions != null) {
                        Session.Instance.Actions.Run(Config.Shared.globals.baseRebuildingActions);
                    }
                    if (TileWorld.Primary != null) {
                        TileWorld.Primary.NotifyBuildingsOfLastAttack(lastDefence.replay);
                    }
                });
            };

            var cmd = new ReplayAttackCommand
            {
                replayId = new BattleReplayId
                {
                    AttackClide = lastDefence.attackerClide,
                    ReplayId = lastDefence.battleId,
                    battleType = lastDefence.type
                },
                onFinishedReplay = onFinished,
                isUserBeingAttackedReplay = true
            };
            return Session.Instance.StartCoroutine(cmd.GetAndReplayCoroutine ());
        }
        /// <summary>
        /// A replay action (such as a chat message's) starts the replay it names.
        /// </summary>
        public static void RegisterActions(SessionActions actions)
        {
            // Each handled action starts a replay with no finish callback and sharing off.
            actions.Handle<com.torvinex.wolf.config.ShowReplayAction>(show => StartCoroutine(new BattleReplayId
            {
                AttackClide = show.attackerClide,
                ReplayId = show.replayId,
                battleType = show.battleType
            }));
        }

        /// <summary>
        /// General entry point: isUserBeingAttackedReplay stays false here, so failures show
        /// dialogs to the user.
        /// </summary>
        public static Coroutine StartCoroutine(BattleReplayId replayId, Action onFinishedReplay = null, bool allowSharing = false)
        {
            var cmd = new ReplayAttackCommand
            {
                replayId = replayId,
                onFinishedReplay = onFinishedReplay,
                allowSharing = allowSharing
            };
            return Session.Instance.StartCoroutine(cmd.GetAndReplayCoroutine());
        }

        /// <summary>
        /// Called with the outgoing request; field names differ in case, e.g. AttackClide goes to
        /// attackClide.
        /// </summary>
        protected override void Execute(WolfServiceReq req)
        {
            req.replay = new ReqReplay
            {
                attackClide = replayId.AttackClide,
                replayId = replayId.ReplayId,
                battleType = replayId.battleType
            };
        }

        IEnumerator GetAndReplayCoroutine()
        {
            // Shown before the request is sent and released at the end, after whichever branch
            // runs.
            var transition = Transition.Show(TransitionType.Default);
            var result = new WolfServiceResult();
            // Started as a separate coroutine rather than yielded, so the loop below checks
            // Finished once per frame.
            Session.Instance.StartCoroutine(Execute(result));
            while (!result.Finished) {
                yield return null;
            }
            if (result.Offline) {
                if (isUserBeingAttackedReplay) {
                    if (onFinishedReplay != null) {
                        onFinishedReplay.Invoke();
                    }
                } else {
                    OfflineUtils.ShowOfflineDialog();
                }

            } else {

                // replay stays null when there is no response, which sends control to the generic
                // failure branch.
                RespReplay replay = null;
                if (result.Response != null) {
                    replay = result.Response.replay;
                }
                // All four parts are needed to build the replay world; if any one is missing, the
                // generic "problem getting the replay" branch runs.
                if (replay != null
                    && replay.battleResult != null
                    && replay.villageLayout != null
                    && replay.battleResult.replay != null) {

                    // A replay recorded under a different battle config version than the one now
                    // loaded is refused.
                    if (replay.battleResult.replay.configVersion != Config.WorldConfig.battleConfigVersion) {
                        Logger.Info("Replay: config version mismatch " + replay.battleResult.replay.configVersion + " vs " + Config.WorldConfig.battleConfigVersion);
                        if (isUserBeingAttackedReplay) {
                            if (onFinishedReplay != null) {
                                onFinishedReplay.Invoke();
                            }
                        } else {
                            BasicDialog.Show(new BasicDialog.DialogData("title-headline-2") {
                                Title = Lang.Tran("replayattack-fail-cms-title", "Replay"),
                                Headline = Lang.Tran("replayattack-fail-cms-headline", "Sorry!"),
                                Body = Lang.Tran("replayattack-fail-cms", "Replay is no longer available.")
                            });
                        }
                    }
                    else if (replay.battleResult.replay.engineVersion != 16) {
                        // The engine version must equal 16 exactly; any other value, higher or
                        // lower, takes this branch.
                        Logger.Info("Replay: config version mismatch " + replay.battleResult.replay.engineVersion + " vs " + 16);
                        if (isUserBeingAttackedReplay) {
                            if (onFinishedReplay != null) {
                                onFinishedReplay.Invoke();
                            }
                        } else {
                            BasicDialog.Show(new BasicDialog.DialogData("title-headline-2") {
                                Title = Lang.Tran("replayattack-fail-engine-title", "Replay"),
                                Headline = Lang.Tran("replayattack-fail-engine-headline", "Sorry!"),
                                Body = Lang.Tran("replayattack-fail-engine", "Replay is no longer available.")
                            });
                        }
                    } else {
                        // Only this branch opens the replay; the same onFinishedReplay serves as
                        // both the ended and the cancelled override.
                        var setup = new ReplayWorldSetup(replay.villageLayout, replay.battleResult, replay.troopLevels);
                        setup.ReplayId = replayId;
                        setup.EndedReplayOverride = onFinishedReplay;
                        setup.CancelledReplayOverride = onFinishedReplay;
                        setup.IsUserAttackedReplay = isUserBeingAttackedReplay;
                        setup.CanShare = allowSharing;
                        Session.Instance.Scenes.GoToWorldSetup(setup);
                    }
                } else {
                    if (isUserBeingAttackedReplay) {
                        if (onFinishedReplay != null) {
                            onFinishedReplay.Invoke();
                        }
                    } else {
                        BasicDialog.Show(new BasicDialog.DialogData("title-headline-1") {
                            Title = Lang.Tran("replayattack-fail-title", "Replay"),
                            Headline = Lang.Tran("replayattack-fail-headline", "Sorry!"),
                            Body = Lang.Tran("replayattack-fail", "Sorry, there was a problem getting the replay")
                        });
                    }
                }
            }
            // No branch above exits early, so the transition is released on every path.
            transition.Release();
        }
    }
}
