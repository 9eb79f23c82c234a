using UnityEngine;

/// <summary>
/// An interface piece on a channel: it is hidden (its panel faded out) while a ChannelHider of
/// that channel exists.
/// </summary>
public class ChannelHidden : MonoBehaviour
{
	private string channel;

	public bool Hidden
	{
		get { return ChannelHider.IsHidden(channel); }
	}

	public void SetChannel(string channel)
	{
		this.channel = channel;
		Refresh();
	}

	void Awake()
	{
		ChannelHider.ChannelsChanged += Refresh;
	}

	void OnDestroy()
	{
		ChannelHider.ChannelsChanged -= Refresh;
	}

	void Refresh()
	{
		if (this)
		{
			HideOnDialog.ApplyHidden(gameObject);
		}
	}
}
