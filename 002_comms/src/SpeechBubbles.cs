using com.torvinex.wolf.config;
using UnityEngine;

/// <summary>
/// Keeps the troops' talk sparse: one bubble on screen at a time, and a pause between bubbles.
/// </summary>
public class SpeechBubbles
{
	/// <summary>
	/// Seconds between the end of one bubble and the start of the next.
	/// </summary>
	public const float GAP_SECONDS = 6f;

	private SpeechBubble current;
	private float nextAllowedTime;

	/// <summary>
	/// Shows one of the group's lines over the anchor, or nothing (null) when another bubble is up,
	/// the pause is not over, the group has no lines, or there is no screen to show it on.
	/// </summary>
	public SpeechBubble TryShow(SpeechBubbleGroupTemplate group, Transform anchor)
	{
		if (Session.IsHeadless || group == null || group.lines == null || group.lines.Length == 0 || anchor == null)
		{
			return null;
		}
		if (current != null || Time.realtimeSinceStartup < nextAllowedTime)
		{
			return null;
		}

		// A view matter, so not the world's seeded random: replays need not repeat the talk.
		string key = group.lines[Random.Range(0, group.lines.Length)];
		current = SpeechBubble.Create(anchor, Lang.Tran(key, key));
		nextAllowedTime = Time.realtimeSinceStartup + current.Seconds + GAP_SECONDS;
		return current;
	}
}
