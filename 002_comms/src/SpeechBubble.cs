using UnityEngine;

/// <summary>
/// A line of talk over a troop on the home world or in battle: it follows the troop, stays a few
/// seconds and goes away by itself.
/// </summary>
public class SpeechBubble : TransformTrackingUI
{
	private const string PrefabId = "UI/SpeechBubble";

	/// <summary>
	/// Height over the troop's feet, in view units.
	/// </summary>
	public float Height = 3f;

	public float Seconds = 3f;

	public UILabel Label;

	private float timeLeft;

	/// <summary>
	/// The bubble goes over the world's overlays when a world is on screen.
	/// </summary>
	public static SpeechBubble Create(Transform anchor, string text)
	{
		GameObject prefab = ResourceLoader.Instance.Load<GameObject>(PrefabId);
		GameObject go = !prefab ? new GameObject("SpeechBubble") : WorldView.Current ? WorldView.Current.AddOverlayUiPrefab(prefab) : Object.Instantiate(prefab);
		SpeechBubble bubble = go.GetComponent<SpeechBubble>();
		if (!bubble)
		{
			bubble = go.AddComponent<SpeechBubble>();
		}
		if (!bubble.Label)
		{
			bubble.Label = go.GetComponentInChildren<UILabel>();
		}
		if (bubble.Label)
		{
			bubble.Label.text = text;
		}
		bubble.Offset = Vector3.up * bubble.Height;
		bubble.timeLeft = bubble.Seconds;
		bubble.Track(anchor);
		return bubble;
	}

	/// <summary>
	/// The troop's view going away (death, release) takes the bubble with it.
	/// </summary>
	protected override void LateUpdate()
	{
		timeLeft -= Time.deltaTime;
		if (timeLeft <= 0f)
		{
			Destroy(gameObject);
			return;
		}
		base.LateUpdate();
	}
}
