using System;
using System.Collections.Generic;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

/// <summary>
/// A chat room (global, alliance, applications...) or a whisper with one player: its messages in
/// order, how many the player has not read, and where a message sent in it goes.
/// </summary>
public class ChatChannel
{
	public ChatTO.Scope Scope { get; private set; }
	public List<IChatItem> Chats { get; private set; }
	public int UnreadCount { get; private set; }

	/// <summary>
	/// The other player of a whisper.
	/// </summary>
	public string WhisperClide { get; private set; }
	private string whisperName;
	private PersonalFlag whisperFlag;

	private DateTime lastActivity = DateTime.MinValue;

	public event Action<ChatChannel, IChatItem> Added;
	public event Action Removed;

	public ChatChannel(ChatTO.Scope scope)
	{
		Scope = scope;
		Chats = new List<IChatItem>();
	}

	public ChatChannel(string whisperClide, string whisperName, PersonalFlag whisperFlag) : this(ChatTO.Scope.WHISPER)
	{
		WhisperClide = whisperClide;
		this.whisperName = whisperName;
		this.whisperFlag = whisperFlag;
	}

	/// <summary>
	/// The id of the newest message.
	/// </summary>
	public string LastChatId
	{
		get { return Chats.Count == 0 ? null : Chats[Chats.Count - 1].Id; }
	}

	/// <summary>
	/// Adds a message (once: a message already in the channel is skipped); read means it does not
	/// count as unread.
	/// </summary>
	public void Add(IChatItem item, bool read)
	{
		if (Chats.Exists(c => c.Id == item.Id))
		{
			return;
		}
		int index = Chats.FindLastIndex(c => c.Timestamp <= item.Timestamp);
		Chats.Insert(index + 1, item);
		if (!read)
		{
			UnreadCount++;
		}
		if (item.Timestamp > lastActivity)
		{
			lastActivity = item.Timestamp;
		}
		if (Added != null)
		{
			Added(this, item);
		}
		Session.Instance.Chat.OnChatAdded(this, item);
	}

	/// <summary>
	/// Takes out the request of the membership the notification answers.
	/// </summary>
	public void RemoveRequest(AllianceMembershipNotification answer)
	{
		int removed = Chats.RemoveAll(c => c != answer && c is AllianceMembershipNotification && c.membership != null && c.membership.clide == answer.membership.clide && c.membership.status == AllianceMembershipRequestTO.AllianceMembershipStatus.PENDING_APPROVAL);
		if (removed > 0 && Removed != null)
		{
			Removed();
		}
	}

	public void Clear()
	{
		Chats.Clear();
		UnreadCount = 0;
		if (Removed != null)
		{
			Removed();
		}
	}

	public void MarkAsRead()
	{
		UnreadCount = 0;
	}

	public string GetChannelName()
	{
		if (Scope == ChatTO.Scope.WHISPER)
		{
			return whisperName;
		}
		return Lang.Tran("chat-channel-" + Scope.ToString().ToLower(), Scope.ToString());
	}

	public PersonalFlag GetPersonalFlag()
	{
		return whisperFlag;
	}

	public AllianceFlag GetAllianceFlag()
	{
		return Scope == ChatTO.Scope.ALLIANCE && Session.Instance.MyAlliance != null ? Session.Instance.MyAlliance.Info.Flag : null;
	}

	/// <summary>
	/// The player may write in the rooms they belong to and in whispers; the application and
	/// recruitment rooms only list requests.
	/// </summary>
	public bool InputAllowed()
	{
		switch (Scope)
		{
		case ChatTO.Scope.ALLIANCE_APPLICATION:
		case ChatTO.Scope.RECRUITMENT:
			return false;
		case ChatTO.Scope.ALLIANCE:
			return Session.Instance.MyAlliance != null;
		default:
			return true;
		}
	}

	public void PopulateSendReqScope(ReqSendChat req)
	{
		req.scope = Scope;
		if (Scope == ChatTO.Scope.WHISPER)
		{
			req.recipientClide = WhisperClide;
		}
	}

	/// <summary>
	/// Seconds since the last message; a very large number for a channel that never had one.
	/// </summary>
	public float SecondsSinceActivity()
	{
		if (lastActivity == DateTime.MinValue)
		{
			return float.MaxValue;
		}
		return (float)(ServerTime.Instance.GetCurrentTime() - lastActivity).TotalSeconds;
	}
}
