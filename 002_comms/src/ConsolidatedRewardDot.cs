/*
 * Holds an index for a reward dot, set then read back.
 */
using UnityEngine;
public class ConsolidatedRewardDot : MonoBehaviour
{
	private int index;
	public void SetIndex(int buttonIndex)
	{
		this.index = buttonIndex;
	}
	public int GetIndex()
	{
		return this.index;
	}
}
