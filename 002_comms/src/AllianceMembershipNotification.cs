/*
 * Turns a server membership record into player-facing effects. When the record is about the local
 * player (matching clide) and is not historic, it stores the record on the profile and then
 * enqueues claim commands or dialogs, starts the kick departure, or tracks join analytics. When
 * the record is about someone else, it posts the request or its outcome to chat and marks earlier
 * notifications for that player as superseded. Both paths then update the member list on live
 * records and may add a role-change, kick or leave line to alliance chat. The class also
 * implements IChatItem, using CreateLangDict to fill translation placeholders. PopulateFromTo must
 * run before OnAdded, since nearly every step dereferences membership.
 */
using System.Collections.Generic;
using com.torvinex.wolf;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using static Config;

public class AllianceMembershipNotification : NotificationBase, IChatItem
{
    /// <summary>
    /// Set to true in OnAdded when this notification carries an approval, rejection or cancellation
    /// for another player; it is never reset in this class.
    /// </summary>
    public bool UserResponded;

    public AllianceMembershipNotification()
    {
    }

    /// <summary>
    /// Replaces the base timestamp with the membership record's own. If membership.timestamp is
    /// zero or less, SetTimestamp only clears TimeStampKnown and keeps the Timestamp the base call
    /// set.
    /// </summary>
    public override void PopulateFromTo(NotificationTO notificationTo)
    {
        base.PopulateFromTo(notificationTo);
        membership = notificationTo.membership;
        SetTimestamp(membership.timestamp);
    }

    /// <summary>
    /// Set only in PopulateFromTo; apart from GetNameString, every member dereferences it without a
    /// null check.
    /// </summary>
    public AllianceMembershipRequestTO membership { get; private set; }

    public override void OnAdded(NotificationPeriod period)
    {
        base.OnAdded(period);
        // isMe splits this method: the popup and command branch runs for the local player, and the
        // chat branch runs for others.
        var isMe = Profile.Clide == membership.clide;

        // Do popup if membership change to me.  Membership requests to the alliance I am in will go to the alliance screen which checks.
        if (isMe && period != NotificationPeriod.Historic)
        {
            // Stored for every non-historic record about the local player, whatever its status.
            Profile.MembershipRequest = membership;
            if (membership.status == AllianceMembershipRequestTO.AllianceMembershipStatus.APPROVED)
            {
                // The three branches cover no alliance, a different alliance and the same
                // alliance, and each ends by enqueueing the same claim command. So exactly one
                // claim is enqueued for any approved record about the local player; the branches
                // differ only in what they log.
                if (Profile.Alliance == null)
                {
                    comms.ClaimMembershipCommand.CreateAndEnqueue(membership.allianceId);
                }
                else if (Profile.Alliance.Id != membership.allianceId)
                {
                    Logger.ErrorCh(
                            "alliance",
                            23,
                            "Received approve notification from " + membership.allianceName + " (" + membership.allianceId
                            + ") while we are already in an alliance " + Profile.Alliance.Name + " (" + Profile.Alliance.Id + ")");
                    comms.ClaimMembershipCommand.CreateAndEnqueue(membership.allianceId);
                }
                else if (Profile.Alliance.Id == membership.allianceId)
                {
                    // Not really a problem, shoudln't really see this but if this is behaving weirdly this is a detail to look at
                    UnityEngine.Debug.Log("Received approve notification to the alliance we are already in.");
                    comms.ClaimMembershipCommand.CreateAndEnqueue(membership.allianceId);
                }
            }
            else if (membership.status == AllianceMembershipRequestTO.AllianceMembershipStatus.JOINED)
            {
                // CBA to go to alliance screen, whatever we were doing just finished, show popup (if on alliance screen that it pops on top)
                if (Profile.Alliance == null)
                {
                    // At sync time, a JOINED record with no current alliance does nothing here.
                    // Only a live one creates the local alliance entry, adds the profile with the
                    // record's role, and queues the dialog.
                    if (period == NotificationPeriod.Live)
                    {
                        // Not in an alliance
                        UnityEngine.Debug.Log(
                            "Received join notification while we are not in any alliance, lets just blindly join it!.");
                        var alliance = Session.Instance.Alliances.GetOrCreate(membership.allianceId, membership.allianceName);
                        alliance.Members.Add(Profile, AllianceUtils.GetRole(membership.role));

                        // Notification is for when we are on our profile page sees a join message.
                        QueueJoinedDialog();
                    }
                }
                else if (Profile.Alliance.Id == membership.allianceId)
                {
                    // When already in this alliance, the dialog is shown for every live record. At
                    // sync, it is shown unless the record's role equals the creator role id, so a
                    // sync record carrying the creator role queues no dialog.
                    if (period == NotificationPeriod.Live || membership.role != AllianceUtils.GetCreatorRole().id)
                    {
                        // Already in the alliance. either its a live login or we have already seen the join message
                        // assume first login since join, show dialog.
                        UnityEngine.Debug.Log("Received join notification to the alliance we are already in, assume first login since join, show dialog.");
                        QueueJoinedDialog();
                    }
                }

                // Analytics fire for every non-historic JOINED record about the local player,
                // including the cases above that queued no dialog.
                Dictionary<string, string> analyticsDict = new Dictionary<string, string>();
                analyticsDict.Add("alliance_id", membership.allianceId);
                analyticsDict.Add("alliance_name", membership.allianceName);
                Analytics.TrackEvent("alliance.join", analyticsDict);
                Analytics.TrackFBEvent("JoinedAlliance", analyticsDict);
            }
            else if (membership.status == AllianceMembershipRequestTO.AllianceMembershipStatus.ROLE_CHANGE)
            {
                // Ive had my role changed,
                var role = AllianceUtils.GetRole(membership.role);
                // A role id that GetRole cannot resolve (null) skips both the temporary alliance
                // entry and the dialog.
                if (role != null)
                {
                    if (Profile.Alliance == null)
                    {
                        // Need to add alliance temporarily so that Profile.Alliance works in this session.
                        var alliance = Session.Instance.Alliances.GetOrCreate(membership.allianceId, membership.allianceName);
                        alliance.Members.Add(Profile, role);
                    }

                    QueueRoleChangedDialog();
                }
            }
            else if (membership.status == AllianceMembershipRequestTO.AllianceMembershipStatus.REJECTED ||
                     membership.status == AllianceMembershipRequestTO.AllianceMembershipStatus.ALLIANCE_FULL)
            {
                //CBA to go to alliance screen, whatever we were doing just finished, show popup (if on alliance screen that it pops on top
                Session.Instance.Queues.QueueNonBattle(() =>
                                                       {
                                                          // The dictionary is built when the queued action
                                                          // runs, not when it is queued, so gender is looked
                                                          // up in the alliance state at that time.
                                                          var langDict = CreateLangDict();
                                                          BasicDialog.Show(new BasicDialog.DialogData("title-headline-2")
                                                                           {
                                                                               Title = Lang.Tran("alliance-declined-title", "Membership Declined"),
                                                                               Headline = Lang.Tran("alliance-declined-headline", "Sorry!"),
                                                                               Body = Lang.Tran("alliance-declined-dialog", langDict, "You were declined to join [allianceName]...\n\"[comment]\""),
                                                                           });
                                                       });
            }
            else if (membership.status == AllianceMembershipRequestTO.AllianceMembershipStatus.KICKED)
            {
                // The dialog is queued first and the departure sequence is started straight after
                // with true. The dialog text comes from the record's alliance name, flag and
                // comment.
                QueueKickedDialog(membership.allianceName, membership.allianceFlag, membership.comment);

                comms.LeaveAllianceCommand.StartDepartureSequence(true);
            }
        }

        var status = membership.status;
        // For other players, only PENDING_APPROVAL, APPROVED, REJECTED and CANCELLED have effects
        // here; other statuses fall through to the member update and TryAddToChat.
        if (!isMe)
        {
            if (status == AllianceMembershipRequestTO.AllianceMembershipStatus.PENDING_APPROVAL)
            {
                // The request is posted to the application channel and registered, so that a later
                // outcome for the same clide can supersede it.
                AddRequestToChat();
                Manager.RegisterSupersedable(this);
            }
            else if (status == AllianceMembershipRequestTO.AllianceMembershipStatus.APPROVED)
            {
                // The matcher excludes this instance, so every earlier registered notification
                // with the same clide is marked as superseded by this one. PopulateChatUi then
                // renders those as empty objects.
                Manager.SupersedPastNotificationsOf(this, SupersedableTest);
                Manager.RegisterSupersedable(this);
                UserResponded = true;
                // Approval is also posted to the recruitment channel. Because isMe is false here,
                // the second argument reduces to whether the period is historic.
                Session.Instance.Chat
                    .FindScopeChannel(ChatTO.Scope.RECRUITMENT, true)
                    .Add(this, Period == NotificationPeriod.Historic || membership.clide == Profile.Clide);

                AddRequestToChat();

                // RemoveRequest is called with this outcome notification after it has been posted
                // to chat.
                Session.Instance.Chat.FindScopeChannel(ChatTO.Scope.ALLIANCE_APPLICATION, true).RemoveRequest(this);
            }
            else if (status == AllianceMembershipRequestTO.AllianceMembershipStatus.REJECTED)
            {
                Manager.SupersedPastNotificationsOf(this, SupersedableTest);
                Manager.RegisterSupersedable(this);
                UserResponded = true;
                AddRequestToChat();
                Session.Instance.Chat.FindScopeChannel(ChatTO.Scope.ALLIANCE_APPLICATION, true).RemoveRequest(this);
            }
            else if (status == AllianceMembershipRequestTO.AllianceMembershipStatus.CANCELLED)
            {
                // Same steps as REJECTED, except that RemoveRequest runs before AddRequestToChat.
                Manager.SupersedPastNotificationsOf(this, SupersedableTest);
                Manager.RegisterSupersedable(this);
                UserResponded = true;
                Session.Instance.Chat.FindScopeChannel(ChatTO.Scope.ALLIANCE_APPLICATION, true).RemoveRequest(this);
                AddRequestToChat();
            }
        }

        // Update members
        var currentAlliance = Profile.Alliance;
        // Only live records update the member list, and only when the profile currently has an
        // alliance.
        if (currentAlliance != null && period == NotificationPeriod.Live)
        {
            currentAlliance.Members.Update(membership);
        }

        // Runs for every period and for records about both the local player and others.
        TryAddToChat();
    }

    /// <summary>
    /// Matches any other AllianceMembershipNotification with the same clide.
    /// SupersedPastNotificationsOf runs it over every registered supersedable.
    /// </summary>
    private bool SupersedableTest(NotificationBase notification)
    {
        return notification is AllianceMembershipNotification
                && (notification != this)
                && ((AllianceMembershipNotification)notification).membership.clide == membership.clide;
    }

    /// <summary>
    /// Uses the canvas queue, unlike the joined and role-change dialogs, which use the non-battle
    /// queue.
    /// </summary>
    private void QueueKickedDialog(string allianceName, AllianceFlag allianceFlag, string comment)
    {
        Session.Instance.Queues.QueueCanvas(
            hud => AllianceRoleChangeDialog.ShowKicked(this,
                                                       allianceName,
                                                       allianceFlag,
                                                       comment));
    }

    private void QueueJoinedDialog()
    {
        Session.Instance.Queues.QueueNonBattle(() => AllianceRoleChangeDialog.ShowJoined(this));
    }

    private void QueueRoleChangedDialog()
    {
        // The extra "ChangeRole" argument is passed to QueueNonBattle together with the action.
        Session.Instance.Queues.QueueNonBattle(() => AllianceRoleChangeDialog.ShowRoleChanged(this),
                                               "ChangeRole");
    }

    /// <summary>
    /// Only ROLE_CHANGE, KICKED and LEAVE produce an alliance chat line; for any other status,
    /// chatText stays null and nothing is added. CreateLangDict is built in every case.
    /// </summary>
    private void TryAddToChat()
    {
        string chatText = null;
        var langDict = CreateLangDict();

        switch (membership.status)
        {
            case AllianceMembershipRequestTO.AllianceMembershipStatus.ROLE_CHANGE:
                chatText = Lang.Tran("chat-role-change", langDict, "[playerName] is now a [role]");
                break;
            case AllianceMembershipRequestTO.AllianceMembershipStatus.KICKED:
                chatText = Lang.Tran("chat-alliance-kicked", langDict, "[playerName] was removed by [alliancePlayerName]. \n\"[comment]\"");
                break;
            case AllianceMembershipRequestTO.AllianceMembershipStatus.LEAVE:
                chatText = Lang.Tran("chat-alliance-left", langDict, "[playerName] left");
                break;
        }

        // Also skips a translation that comes back empty.
        if (!string.IsNullOrEmpty(chatText))
        {
            AddToAllianceChat(chatText);
        }
    }

    private void AddRequestToChat()
    {
        // The second argument is true for historic notifications or for records about the local
        // player.
        Session.Instance.Chat.FindScopeChannel(ChatTO.Scope.ALLIANCE_APPLICATION, true)
            .Add(this, Period == NotificationPeriod.Historic || membership.clide == Profile.Clide);
    }

    /// <summary>
    /// Builds the placeholder values for every translation in this class. Gender comes from the
    /// record's player in the session alliance. If there is no alliance, no member list, or no
    /// member with that clide, isFemale is false, and the same flag is applied to both the player's
    /// role and the acting member's role.
    /// </summary>
    public Dictionary<string, string> CreateLangDict()
    {
        // Find out if they are female
        var alliance = Session.Instance.MyAlliance;
        // Looks up the record's clide, not the local profile's.
        var myMembership = alliance != null && alliance.Members != null ? alliance.Members.Find(membership.clide) : null;
        var isFemale = myMembership != null && myMembership.IsFemale;

        var langDict = new Dictionary<string, string>();
        langDict.Add("playerName", membership.playerName);
        langDict.Add("role", AllianceUtils.GetLocalisedRoleSingular(membership.role, isFemale));
        langDict.Add("alliancePlayerName", membership.alliancePlayerName);
        langDict.Add("alliancePlayerRole", AllianceUtils.GetLocalisedRoleSingular(membership.alliancePlayerRole, isFemale));
        langDict.Add("comment", membership.comment);
        langDict.Add("allianceName", membership.allianceName);
        return langDict;
    }

    /// <summary>
    /// A superseded notification returns a new empty GameObject rather than null, and a missing
    /// prefab returns null. Otherwise a ChatAllianceRequestItem is created under the table's scroll
    /// view and filled from this notification.
    /// </summary>
    public UnityEngine.GameObject PopulateChatUi(SAPooledUITable table, int cellIndex)
    {
        if (SupersededBy != null)
        {
            return new UnityEngine.GameObject();
        }
        var uiPrefab = ResourceLoader.Instance.Load(UIConfig.chatRequestJoinUI) as UnityEngine.GameObject;
        if (uiPrefab == null)
        {
            return null;
        }
        var request = NGUITools.AddChild(table.ScrollView.gameObject, uiPrefab)
                               .GetComponent<ChatAllianceRequestItem>();
        request.Set(this);
        return request.gameObject;
    }

    public string GetBasicText()
    {
        return GetDisplayString();
    }

    /// <summary>
    /// Picks a translation key by status. Any status not listed here, such as JOINED, KICKED, LEAVE
    /// or ROLE_CHANGE, falls to the final branch.
    /// </summary>
    public string GetDisplayString()
    {
        string displayString;
        var langDict = CreateLangDict();
        if (membership.status == AllianceMembershipRequestTO.AllianceMembershipStatus.PENDING_APPROVAL)
        {
            // A null or empty comment uses the key without the quoted comment line.
            if (string.IsNullOrEmpty(membership.comment))
            {
                displayString = Lang.Tran("chat-alliance-requested", langDict, "[playerName] requested to join.");
            }
            else
            {
                displayString = Lang.Tran("chat-alliance-requested-wcomment", langDict, "[playerName] requested to join.\n\"[comment]\"");
            }
        }
        else if (membership.status == AllianceMembershipRequestTO.AllianceMembershipStatus.APPROVED)
        {
            // Chooses the approved-by text only when alliancePlayerName is non-blank after
            // trimming. For example, "  " or null gives the joined text.
            if (langDict.ContainsKey("alliancePlayerName") && langDict["alliancePlayerName"] != null && langDict["alliancePlayerName"].Trim().Length > 0)
            {
                // was approved
                displayString = Lang.Tran("chat-alliance-approved", langDict, "[playerName] was approved to join by [alliancePlayerName].");
            }
            else
            {
                // was a system joined
                displayString = Lang.Tran("chat-alliance-joined", langDict, "[playerName] joined the Kingdom.");
            }
        }
        else if (membership.status == AllianceMembershipRequestTO.AllianceMembershipStatus.REJECTED)
        {
            displayString = Lang.Tran("chat-alliance-declined", langDict, "[playerName] was declined to join by [alliancePlayerName]. \"[comment]\"");
        }
        else if (membership.status == AllianceMembershipRequestTO.AllianceMembershipStatus.ALLIANCE_FULL)
        {
            displayString = Lang.Tran("chat-alliance-declined-full", langDict, "[playerName] was declined to join as it was full.");
        }
        else if (membership.status == AllianceMembershipRequestTO.AllianceMembershipStatus.CANCELLED)
        {
            displayString = Lang.Tran("chat-alliance-cancelled-join", langDict, "[playerName] cancelled join request");
        }
        else
        {
            displayString = Lang.Tran("chat-alliance-cancelled", langDict, "[playerName] requested to join.");
        }
        return displayString;
    }

    /// <summary>
    /// Unlike the rest of the class, this tolerates a null membership and returns an empty string.
    /// </summary>
    public string GetNameString()
    {
        if (membership != null && membership.playerName != null)
        {
            return membership.playerName;
        }
        return string.Empty;
    }

    public bool CanUseBbCode()
    {
        // Checks the ALLIANCE_APPLICATION scope name against the configured chatBBCodeChannels,
        // whichever channel the item is shown in.
        return ArrayUtils.Contains(Config.Globals.chatBBCodeChannels, ChatTO.Scope.ALLIANCE_APPLICATION.ToString());
    }

    #region IChatItem
    /// <summary>
    /// The explicit interface members forward to the base properties, so chat sees the membership
    /// record's timestamp set in PopulateFromTo.
    /// </summary>
    System.DateTime IChatItem.Timestamp
    {
        get
        {
            return this.Timestamp;
        }
    }
    string IChatItem.Id
    {
        get
        {
            return this.Id;
        }
    }
    #endregion
}
