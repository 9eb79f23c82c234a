using UnityEngine;

/// <summary>
/// A beam model stretched between two points: the object sits at the start, looks at the end,
/// and its length axis (local z) is scaled to the distance, so a beam modelled one unit long
/// reaches the target.
/// </summary>
public class TorviNexBeamEffect : MonoBehaviour
{
	/// <summary>
	/// Optional object placed at the end of the beam (an impact glow).
	/// </summary>
	public Transform EndPoint;

	private Vector3 startPos;
	private Vector3 endPos;

	public void SetStartPos(Vector3 position)
	{
		startPos = position;
		Stretch();
	}

	public void SetEndPos(Vector3 position)
	{
		endPos = position;
		Stretch();
	}

	void Stretch()
	{
		transform.position = startPos;
		Vector3 along = endPos - startPos;
		float length = along.magnitude;
		if (length > 0.0001f)
		{
			transform.rotation = Quaternion.LookRotation(along, Vector3.up);
		}
		Vector3 scale = transform.localScale;
		scale.z = length;
		transform.localScale = scale;
		if (EndPoint != null)
		{
			EndPoint.position = endPos;
		}
	}
}
