/*
 * Pauses or stops every assigned particle system and animation on wake, then restarts them all
 * after one random wait of up to MaxDelay seconds.
 */
using System.Collections;
using UnityEngine;

public class RandomEmitDelay : MonoBehaviour {

	[SerializeField]
	private ParticleSystem[] delayParticles;
	[SerializeField]
	private Animation[] delayAnimations;
	[SerializeField]
	public float MaxDelay = 2f;

	// Use this for initialization
	void Awake()
	{
		foreach(var p in delayParticles)
		{
			if(p)
				p.Pause();
		}
		foreach(var a in delayAnimations)
		{
			if(a)
			{
				a.Stop();
				// Disabled as well as stopped, so it stays idle until the coroutine re-enables it.
				a.enabled = false;
			}
		}

		// One delay is drawn and shared by all targets, and MaxDelay is read only here.
		StartCoroutine(EnableAfterDelay(Random.Range(0f, MaxDelay)));
	}

	IEnumerator EnableAfterDelay(float delay)
	{
		yield return new WaitForSeconds(delay);
		foreach(var p in delayParticles)
		{
			if(p)
				p.Play();
		}
		foreach(var a in delayAnimations)
		{
			if(a)
			{
				// Re-enabled before Play, undoing the Awake disable.
				a.enabled = true;
				a.Play();
			}
		}
	}
}
