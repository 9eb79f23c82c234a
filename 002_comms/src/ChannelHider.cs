using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// While it exists (and is enabled), everything on its channel is hidden: the interface pieces
/// marked with a ChannelHidden of the same channel.
/// </summary>
public class ChannelHider : MonoBehaviour
{
	private static readonly Dictionary<string, int> hiders = new Dictionary<string, int>();

	/// <summary>
	/// A channel started or stopped being hidden.
	/// </summary>
	public static event Action ChannelsChanged;

	private string channel;
	private bool counted;

	public static bool IsHidden(string channel)
	{
		int count;
		return channel != null && hiders.TryGetValue(channel, out count) && count > 0;
	}

	public void SetChannel(string channel)
	{
		Uncount();
		this.channel = channel;
		if (isActiveAndEnabled)
		{
			Count();
		}
	}

	void OnEnable()
	{
		Count();
	}

	void OnDisable()
	{
		Uncount();
	}

	void OnDestroy()
	{
		Uncount();
	}

	void Count()
	{
		if (counted || channel == null)
		{
			return;
		}
		int count;
		hiders.TryGetValue(channel, out count);
		hiders[channel] = count + 1;
		counted = true;
		Changed();
	}

	void Uncount()
	{
		if (!counted)
		{
			return;
		}
		hiders[channel] = hiders[channel] - 1;
		counted = false;
		Changed();
	}

	static void Changed()
	{
		if (ChannelsChanged != null)
		{
			ChannelsChanged();
		}
	}
}
