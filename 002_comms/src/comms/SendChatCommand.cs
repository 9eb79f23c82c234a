/*
 * Builds outgoing chat commands and the replay-sharing flow that ends in one. Plain messages go
 * through CreateAndEnqueue. Replay sharing runs CanShareReplay, then a message-entry dialog, then
 * HandleMessageEntry, which enqueues a command carrying a ShowReplayAction to the kingdom-scope
 * channel. When the network later runs Execute, the command fills the sendChat part of the
 * request, echoes the message into the local channel and reports an analytics event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using Debug = UnityEngine.Debug;

namespace comms
{
    internal class SendChatCommand : WolfServiceCommand
    {
        /// <summary>
        /// Text, channel and optional attached action are set only through object initializers in
        /// the static helpers, and Execute reads them.
        /// </summary>
        private string message;
        private ChatChannel channel;
        private BaseAction action;

        public SendChatCommand()
        {
        }

        /// <summary>
        /// Enqueues the command and then calls FlushASAP, so the message is pushed out without
        /// waiting for the next regular send.
        /// </summary>
        public static void CreateAndEnqueue(string message, ChatChannel channel)
        {
            var network = Session.Instance.Network;
            var command = new SendChatCommand() {message = message, channel = channel};
            network.Enqueue(command);
            Session.Instance.Network.FlushASAP();
        }

        /// <summary>
        /// All four conditions must hold: the result has a battle id, the current user has an
        /// alliance, the user's Clide matches the attacker or the defender, and the
        /// ShareReplayButton feature flag is on. A null result returns false before the profile is
        /// read.
        /// </summary>
        public static bool CanShareReplay(BattleResultTO battleResult)
        {
            if (battleResult == null)
            {
                return false;
            }

            var hasBattleId = !string.IsNullOrEmpty(battleResult.battleId);
            var hasAlliance = UserProfile.Current.Alliance != null;
            var wasAttacker = battleResult.attackerClide == UserProfile.Current.Clide;
            var wasDefender = battleResult.defenderClide == UserProfile.Current.Clide;
            var systemReplayShareEnabled = ClientFeatureFlags.IsFeatureEnabled(ClientFeatureFlags.ClientFeatureType.ShareReplayButton);

            return hasBattleId && hasAlliance && (wasAttacker || wasDefender) && systemReplayShareEnabled;
        }

        public static void StartShareReplay(BattleResultTO battleResult, Action<bool> onEnded = null)
        {
            // When sharing is not allowed, no dialog opens and onEnded receives false at once.
            if (!CanShareReplay(battleResult))
            {
                if (onEnded != null)
                {
                    onEnded(false);
                }

                return;
            }

            var title = Lang.Tran("replay-share-title", "Share replay");
            var cta = Lang.Tran("replay-share-cta", "Share");
            MessageEntryDialog.ShareReplay(title: title,
                cta: cta,
                finished: dialog => HandleMessageEntry(dialog, battleResult, onEnded)
            );
        }

        /// <summary>
        /// Runs when the dialog finishes; onEnded, if given, receives whether a command was
        /// enqueued.
        /// </summary>
        private static void HandleMessageEntry(MessageEntryDialog dialog, BattleResultTO battleResult, Action<bool> onEnded = null)
        {
            // CanShareReplay runs again at submit time, so a change in eligibility while the
            // dialog was open leaves the replay unshared.
            var shared = dialog.Submitted && CanShareReplay(battleResult);
            if (shared)
            {
                var action = new ShowReplayAction
                {
                    replayId = battleResult.battleId,
                    attackerClide = battleResult.attackerClide,
                    battleType = battleResult.type,
                };
                var network = Session.Instance.Network;
                // Empty input becomes a single space so the sent text is never empty. The channel
                // is looked up by the KINGDOMS scope. Unlike CreateAndEnqueue, no FlushASAP
                // follows the enqueue.
                var command = new SendChatCommand()
                {
                    message = !string.IsNullOrEmpty(dialog.InputValue) ? dialog.InputValue : " ",
                    channel = Session.Instance.Chat.FindScopeChannel(ChatTO.Scope.KINGDOMS, true),
                    action = action,
                };
                network.Enqueue(command);

                var message = Lang.Tran("replay-share-shared", "Shared replay to Kingdom Chat");
                AlertToast.AddToRootUI(message, 10);
                Analytics.TrackEvent("replay.share");
            }

            if (onEnded != null)
            {
                onEnded(shared);
            }
        }

        /// <summary>
        /// Copies the channel scope into the request, then adds a local echo built from the current
        /// profile, so the sender sees the message without a server round trip.
        /// </summary>
        protected override void Execute(WolfServiceReq req)
        {
            var reqSendChat = new ReqSendChat {message = message};
            channel.PopulateSendReqScope(reqSendChat);
            req.sendChat = reqSendChat;

            // Echo chat from us.
            var chatNotification = ChatNotification.CreateUserChat(Session.Instance.Profile, message, channel);

            if (action != null)
            {
                // The action goes both into the request's actions array and onto the echo, so the
                // local copy carries the same replay action.
                ArrayUtils.AddToArray(ref reqSendChat.actions, action);
                chatNotification.Actions = new[] {action};
            }

            channel.Add(chatNotification, true);

            // Reports the message length as the item quantity and the channel scope as the item
            // group.
            Analytics.TrackEvent("chat_send", new Dictionary<string, string>
            {
                {"ig_item_quantity", message.Length.ToString()},
                {"ig_item_group", channel.Scope.ToString()}
            });
        }
    }
}
