using System.Collections;
using UnityEngine;

/// <summary>
/// A piece of UI that stays over an entity of the world as the camera moves, and goes when the
/// entity goes.
/// </summary>
public class WorldTrackingUI : MonoBehaviour
{
	public TileEntity TrackingEntity { get; private set; }

	public Vector3 Offset;

	public void Track(TileEntity entity)
	{
		TrackingEntity = entity;
		UpdatePosition();
	}

	protected virtual void LateUpdate()
	{
		if (TrackingEntity != null && TrackingEntity.IsRemoved)
		{
			Destroy(gameObject);
			return;
		}
		UpdatePosition();
	}

	private void UpdatePosition()
	{
		if (TrackingEntity != null)
		{
			transform.position = TileViewUtils.UIPositionFromWorldView(TrackingEntity.ViewPosition + Offset, transform);
		}
	}

	/// <summary>
	/// Lifts the item up from where it is, then lets it go.
	/// </summary>
	public void DoFloatUpAnimation(Transform item)
	{
		StartCoroutine(FloatUp(item));
	}

	private IEnumerator FloatUp(Transform item)
	{
		const float seconds = 1f;
		Vector3 start = item.localPosition;
		for (float t = 0f; t < seconds && item; t += Time.deltaTime)
		{
			item.localPosition = start + Vector3.up * (60f * t / seconds);
			yield return null;
		}
		if (item)
		{
			Destroy(item.gameObject);
		}
	}
}
