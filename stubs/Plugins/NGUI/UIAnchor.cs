// Stand-in for NGUI's UIAnchor: keeps the screen side an object is anchored to and its pixel offset.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
	public enum Side
	{
		Center,
		BottomLeft,
		Left,
		TopLeft,
		Top,
		TopRight,
		Right,
		BottomRight,
		Bottom,
	}

	public Side side = Side.Center;
	public Vector2 pixelOffset = Vector2.zero;
}
