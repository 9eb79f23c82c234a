using System.Collections;
using UnityEngine;

/// <summary>
/// Effects on a panel that start one after another: Activate shows each in turn, a delay apart.
/// </summary>
public class VFXStagger : MonoBehaviour
{
	[SerializeField] private GameObject[] effects = new GameObject[0];
	[SerializeField] private float delay = 0.1f;

	public void Activate()
	{
		foreach (GameObject effect in effects)
		{
			GameObjectUtils.SetActiveIfExists(effect, false);
		}
		if (isActiveAndEnabled)
		{
			StartCoroutine(Stagger());
		}
	}

	private IEnumerator Stagger()
	{
		foreach (GameObject effect in effects)
		{
			GameObjectUtils.SetActiveIfExists(effect, true);
			yield return new WaitForSeconds(delay);
		}
	}
}
