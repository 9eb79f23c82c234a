/*
 * Shows a strike count by toggling three object lists, each one active when the count reaches its
 * threshold. For example, 2 strikes shows the one- and two-strike lists and hides the three-strike
 * list.
 */
using System.Collections.Generic;
using UnityEngine;

public class RaidStrikeComponent : MonoBehaviour
{
	public List<GameObject> ShowOneStrike;
	public List<GameObject> ShowTwoStrikes;
	public List<GameObject> ShowThreeStrikes;

	public void SetStrikes(int strikes)
	{
		// An object that sits in several lists ends up in the state of the last list processed,
		// ShowOneStrike.
		ProcessList(ShowThreeStrikes, (strikes >= 3));
		ProcessList(ShowTwoStrikes, (strikes >= 2));
		ProcessList(ShowOneStrike, (strikes >= 1));
	}

	private void ProcessList(List<GameObject> objects, bool show)
	{
		if (objects != null)
		{
			foreach (var go in objects)
			{
				if (go != null)
				{
					go.SetActive(show);
				}
			}
		}
	}
}
