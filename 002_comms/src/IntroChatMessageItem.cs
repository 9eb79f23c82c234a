using UnityEngine;

/// <summary>
/// The first line of a chat channel: what the channel is for.
/// </summary>
public class IntroChatMessageItem : MonoBehaviour
{
	public UILabel MessageLabel;

	public void Populate(ChatChannel channel)
	{
		PopulateUtil.Populate(MessageLabel, Lang.Tran("chat-intro-" + channel.Scope.ToString().ToLower(), "Welcome to " + channel.GetChannelName()));
	}
}
