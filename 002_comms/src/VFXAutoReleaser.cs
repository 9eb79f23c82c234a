using UnityEngine;

/// <summary>
/// Lets an effect go by itself: at DestroyInSecs (a point in game time, not a duration) it goes
/// back to the model pool, or is destroyed when it did not come from one. Without a time set, the
/// effect lives Lifetime seconds from when it woke.
/// </summary>
public class VFXAutoReleaser : MonoBehaviour
{
	public float Lifetime = 2f;

	public float DestroyInSecs;

	void OnEnable()
	{
		if (DestroyInSecs <= 0f)
		{
			DestroyInSecs = Time.time + Lifetime;
		}
	}

	void Update()
	{
		if (Time.time < DestroyInSecs)
		{
			return;
		}
		DestroyInSecs = 0f;
		Model model = GetComponent<Model>();
		if (model != null)
		{
			model.Release();
		}
		else
		{
			Destroy(gameObject);
		}
	}
}
