using UnityEngine;
using com.torvinex.wolf.config;

/// <summary>
/// Shows the child named after a faction's id and hides the others.
/// </summary>
public class FactionSpecificComponent : MonoBehaviour
{
	public void SetForFaction(FactionConfig faction)
	{
		foreach (Transform child in transform)
		{
			child.gameObject.SetActive(faction != null && child.name == faction.id);
		}
	}
}
