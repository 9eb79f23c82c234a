using UnityEngine;

/// <summary>
/// A line of talk over a troop on the home world or in battle: it follows the troop, stays a few
/// seconds and goes away by itself.
/// </summary>
public class SpeechBubble : MonoBehaviour
{
	private const string PrefabId = "UI/SpeechBubble";

	/// <summary>
	/// Height over the troop's feet, in view units.
	/// </summary>
	public float Height = 3f;

	public float Seconds = 3f;

	public UILabel Label;

	private Transform anchor;
	private float timeLeft;

	public static SpeechBubble Create(Transform anchor, string text)
	{
		GameObject prefab = ResourceLoader.Instance.Load<GameObject>(PrefabId);
		GameObject go = prefab ? Object.Instantiate(prefab) : new GameObject("SpeechBubble");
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
		bubble.anchor = anchor;
		bubble.timeLeft = bubble.Seconds;
		bubble.Follow();
		return bubble;
	}

	void LateUpdate()
	{
		timeLeft -= Time.deltaTime;
		// The troop's view going away (death, release) takes the bubble with it.
		if (timeLeft <= 0f || anchor == null)
		{
			Destroy(gameObject);
			return;
		}
		Follow();
	}

	void Follow()
	{
		if (anchor != null)
		{
			transform.position = anchor.position + Vector3.up * Height;
		}
	}
}
