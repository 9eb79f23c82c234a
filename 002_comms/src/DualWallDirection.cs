using com.torvinex.wolf;
using UnityEngine;

// This will indicate which point on the top or right edge a wall is positioned at. The "SlightX" variants indicate a
// wall that is placed on the very edger of the tile and will ensure the next edge tile is laid as a corner wall.
public enum DualWallDirection
{
	/// <summary>
	/// Invalid is 0, the default, so an unset value reads as Invalid.
	/// </summary>
	Invalid,

	/// <summary>
	/// The Slight values sit at a tile's very edge, and the next edge tile then becomes a corner
	/// wall.
	/// </summary>
	TopSlightLeft,
	Top1,
	Top2,
	TopSlightRight,
	TopRight,

	RightSlightTop,
	Right1,
	Right2,
	RightSlightBottom,
	BottomRight
}
