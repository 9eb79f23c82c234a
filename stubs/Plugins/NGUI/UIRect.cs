// Stand-in for NGUI's UIRect: the base of widgets and panels, with their alpha and side anchors.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public class AnchorPoint
	{
		public Transform target;
		public int absolute;
	}

	public AnchorPoint leftAnchor = new AnchorPoint();
	public AnchorPoint rightAnchor = new AnchorPoint();
	public AnchorPoint bottomAnchor = new AnchorPoint();
	public AnchorPoint topAnchor = new AnchorPoint();

	public abstract float alpha { get; set; }

	public GameObject cachedGameObject { get { return gameObject; } }

	public Transform cachedTransform { get { return transform; } }

	/// <summary>
	/// Anchors all four sides to go's sides, moved by the given pixels, and applies them.
	/// </summary>
	public void SetAnchor(GameObject go, int left, int bottom, int right, int top)
	{
		Transform t = go != null ? go.transform : null;
		leftAnchor.target = t;
		leftAnchor.absolute = left;
		bottomAnchor.target = t;
		bottomAnchor.absolute = bottom;
		rightAnchor.target = t;
		rightAnchor.absolute = right;
		topAnchor.target = t;
		topAnchor.absolute = top;
		UpdateAnchors();
	}

	/// <summary>
	/// Moves each side that has an anchor target to that target's side, moved by the anchor's
	/// absolute pixels.
	/// </summary>
	public abstract void UpdateAnchors();
}
