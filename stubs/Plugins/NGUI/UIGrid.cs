// Stand-in for NGUI's UIGrid: its children, kept in the order they were added.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public void AddChild(Transform trans)
	{
		if (trans != null)
		{
			trans.parent = transform;
		}
	}
}
