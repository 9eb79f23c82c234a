using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

/// <summary>
/// The player's chat channels: a room per scope, made when first needed, and a channel per player
/// they whisper with; which one is open, and the unread messages outside the global room.
/// </summary>
public class ChatsManager
{
	private readonly Dictionary<ChatTO.Scope, ChatChannel> rooms = new Dictionary<ChatTO.Scope, ChatChannel>();
	private readonly List<ChatChannel> whispers = new List<ChatChannel>();

	public ChatChannel ActiveChannel { get; set; }

	public event Action<ChatChannel, IChatItem> Added;

	/// <summary>
	/// The global room the player talks in.
	/// </summary>
	public static ChatTO.Scope GetMyGlobalScope()
	{
		return ChatTO.Scope.GLOBAL;
	}

	public int TotalNonGlobalUnreadCount
	{
		get
		{
			int count = 0;
			foreach (ChatChannel channel in AllChannels())
			{
				if (channel.Scope != GetMyGlobalScope())
				{
					count += channel.UnreadCount;
				}
			}
			return count;
		}
	}

	public ChatChannel FindScopeChannel(ChatTO.Scope scope, bool create)
	{
		ChatChannel channel;
		if (!rooms.TryGetValue(scope, out channel) && create)
		{
			channel = new ChatChannel(scope);
			rooms[scope] = channel;
		}
		return channel;
	}

	public ChatChannel FindWhisperChannel(string clide, string name, PersonalFlag flag)
	{
		ChatChannel channel = whispers.Find(w => w.WhisperClide == clide);
		if (channel == null)
		{
			channel = new ChatChannel(clide, name, flag);
			whispers.Add(channel);
		}
		return channel;
	}

	/// <summary>
	/// The rooms the player can use: the global room, and the alliance rooms while in an alliance.
	/// </summary>
	public List<ChatChannel> GetRoomChannels()
	{
		List<ChatChannel> channels = new List<ChatChannel> { FindScopeChannel(GetMyGlobalScope(), true) };
		if (Session.Instance.MyAlliance != null)
		{
			channels.Add(FindScopeChannel(ChatTO.Scope.ALLIANCE, true));
			channels.Add(FindScopeChannel(ChatTO.Scope.ALLIANCE_APPLICATION, true));
		}
		return channels;
	}

	public List<ChatChannel> FindAllWhisperChannels()
	{
		return new List<ChatChannel>(whispers);
	}

	/// <summary>
	/// The player left their alliance: its rooms are emptied.
	/// </summary>
	public void ClearAllianceChats()
	{
		foreach (ChatTO.Scope scope in new[] { ChatTO.Scope.ALLIANCE, ChatTO.Scope.ALLIANCE_APPLICATION, ChatTO.Scope.RECRUITMENT })
		{
			ChatChannel channel = FindScopeChannel(scope, false);
			if (channel != null)
			{
				channel.Clear();
			}
		}
	}

	internal void OnChatAdded(ChatChannel channel, IChatItem item)
	{
		if (Added != null)
		{
			Added(channel, item);
		}
	}

	private IEnumerable<ChatChannel> AllChannels()
	{
		foreach (ChatChannel room in rooms.Values)
		{
			yield return room;
		}
		foreach (ChatChannel whisper in whispers)
		{
			yield return whisper;
		}
	}
}
