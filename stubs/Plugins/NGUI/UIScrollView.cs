// Stand-in for NGUI's UIScrollView: its scrolling settings; no pointer input reaches it here, so it stays put.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public enum Movement
	{
		Horizontal,
		Vertical,
		Unrestricted,
	}

	public Movement movement = Movement.Horizontal;
	public bool disableDragIfFits;
	public UIWidget.Pivot contentPivot = UIWidget.Pivot.TopLeft;
	public UICenterOnChild centerOnChild;

	public void Press(bool pressed)
	{
	}

	public void Drag()
	{
	}

	public void Scroll(float delta)
	{
	}
}
