using UnityEngine;

/// <summary>
/// Lays its active children out in a row (or column), evenly spaced and centred: elements that
/// show or hide ask for the row to be spread again.
/// </summary>
public class SpreadElements : MonoBehaviour
{
	[SerializeField] private float spacing = 100f;
	[SerializeField] private bool vertical;

	void OnEnable()
	{
		Spread();
	}

	public void Spread()
	{
		int count = 0;
		foreach (Transform child in transform)
		{
			if (child.gameObject.activeSelf)
			{
				count++;
			}
		}
		float offset = -(count - 1) * spacing / 2f;
		int index = 0;
		foreach (Transform child in transform)
		{
			if (!child.gameObject.activeSelf)
			{
				continue;
			}
			float along = offset + index * spacing;
			child.localPosition = vertical ? new Vector3(0f, -along, 0f) : new Vector3(along, 0f, 0f);
			index++;
		}
	}
}
