using System;
using System.Collections.Generic;
using UnityEngine;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

/// <summary>
/// A chat message: who sent it (none for a system line), the text and any actions (replay...),
/// shown in its channel's table. Messages from the server arrive as notifications; the player's
/// own are echoed at once.
/// </summary>
public class ChatNotification : NotificationBase, IChatItem
{
	private const string SystemSender = "system";
	private const string MessagePrefabId = "UI/ChatMessageItem";

	public string SenderClide { get; private set; }
	public string SenderName { get; private set; }
	public PersonalFlag SenderFlag { get; private set; }
	public string Message { get; private set; }
	public BaseAction[] Actions { get; set; }

	private ChatTO.Scope scope;
	private string recipientClide;
	private bool systemMessage;

	public ChatNotification()
	{
		Actions = new BaseAction[0];
		Message = string.Empty;
	}

	public AllianceMembershipRequestTO membership
	{
		get { return null; }
	}

	public override void PopulateFromTo(NotificationTO notificationTo)
	{
		base.PopulateFromTo(notificationTo);
		ChatTO chat = notificationTo.chat;
		if (chat != null)
		{
			SenderClide = chat.senderClide;
			SenderName = chat.senderName;
			SenderFlag = chat.senderFlag;
			Message = chat.message;
			Actions = chat.actions ?? new BaseAction[0];
			scope = chat.scope;
			recipientClide = chat.recipientClide;
		}
	}

	/// <summary>
	/// The message goes to its channel; one the player sent was echoed already and is skipped.
	/// </summary>
	public override void OnAdded(NotificationPeriod period)
	{
		base.OnAdded(period);
		if (Profile != null && SenderClide == Profile.Clide && period == NotificationPeriod.Live)
		{
			return;
		}
		ChatChannel channel = scope == ChatTO.Scope.WHISPER
			? Session.Instance.Chat.FindWhisperChannel(SenderClide == Profile.Clide ? recipientClide : SenderClide, SenderName, SenderFlag)
			: Session.Instance.Chat.FindScopeChannel(scope, true);
		channel.Add(this, period == NotificationPeriod.Historic);
	}

	/// <summary>
	/// The player's own message, as the chat shows it before the server has it.
	/// </summary>
	public static ChatNotification CreateUserChat(PlayerProfile profile, string message, ChatChannel channel)
	{
		ChatNotification chat = new ChatNotification();
		chat.Id = Guid.NewGuid().ToString();
		chat.SenderClide = profile.Clide;
		chat.SenderName = profile.Name;
		chat.SenderFlag = profile.Info.Flag;
		chat.Message = message;
		chat.scope = channel.Scope;
		chat.SetTimestamp(ServerTime.Instance.GetCurrentTime());
		return chat;
	}

	/// <summary>
	/// A system line in the alliance chat (an alliance event, the message of the day), under the
	/// sender name given or none.
	/// </summary>
	public static void AddToAllianceChat(string text, DateTime timestamp, bool historic, string senderName = null)
	{
		if (!Session.Exists || Session.Instance.Chat == null)
		{
			return;
		}
		ChatNotification chat = new ChatNotification();
		chat.Id = SystemSender + timestamp.Ticks;
		chat.SenderName = senderName;
		chat.Message = text;
		chat.systemMessage = true;
		chat.scope = ChatTO.Scope.ALLIANCE;
		chat.SetTimestamp(timestamp);
		Session.Instance.Chat.FindScopeChannel(ChatTO.Scope.ALLIANCE, true).Add(chat, historic);
	}

	public bool HasActions()
	{
		return Actions != null && Actions.Length > 0;
	}

	/// <summary>
	/// Only system lines and the channels the globals name may use colour codes.
	/// </summary>
	public bool CanUseBbCode()
	{
		return systemMessage || Array.IndexOf(Config.Globals.chatBBCodeChannels, scope.ToString()) >= 0;
	}

	public string GetBasicText()
	{
		return string.IsNullOrEmpty(SenderName) ? Message : SenderName + ": " + Message;
	}

	public GameObject PopulateChatUi(SAPooledUITable table, int cellIndex)
	{
		GameObject prefab = ResourceLoader.Instance.Load<GameObject>(MessagePrefabId);
		if (!prefab)
		{
			return null;
		}
		ChatMessageItem item = table.GetPooledInstance(prefab).GetComponent<ChatMessageItem>();
		item.Populate(this);
		return item.gameObject;
	}
}
