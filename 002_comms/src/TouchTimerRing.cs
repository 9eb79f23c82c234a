/*
 * Shows a ring that follows a world point on screen and fills over a given time. Filled turns true
 * when that time is reached, and FinishedFilling or CancelFilling fade the ring out and hide it.
 * Starting a new fill stops any running fill or fade first.
 */
using System.Collections;
using UnityEngine;

public class TouchTimerRing : MonoBehaviour
{
	public bool Filled
	{
		get;
		private set;
	}
	
	public UISprite FillerSprite;
	private Vector3 WorldPosition;
	private UIWidget Widget;
	
	public void Awake()
	{
		Widget = GetComponent<UIWidget>();
		gameObject.SetActive(false);
	}
	
	public void StartFilling(Vector3 worldPosition, float endTime)
	{
		WorldPosition = worldPosition;
		StopAllCoroutines();
		gameObject.SetActive(true);
		
		StartCoroutine(FillUpTask(endTime));
	}

	private void LateUpdate()
	{
		var uiPosition = TileViewUtils.UIPositionFromWorldView(WorldPosition, transform);
		transform.position = uiPosition;
	}

	private IEnumerator FillUpTask(float endTimer)
	{
		var currentTimer = 0.0f;
		// The ring stays invisible for the first 0.1 seconds, so very short touches never show it.
		Widget.alpha = 0;
		Filled = false;
		// With endTimer at zero or less the loop is skipped and Filled becomes true at once.
		while (currentTimer < endTimer)
		{
			currentTimer += Time.deltaTime;
			if (currentTimer > 0.1f)
			{
				Widget.alpha = 1;
				if (FillerSprite)
				{
					// For example, with endTimer 2 and 0.5 seconds elapsed, fillAmount is 0.25.
					FillerSprite.fillAmount = currentTimer / endTimer;
				}
			}
			
			yield return null;
		}
		
		Filled = true;
	}

	private IEnumerator FadeOutTask()
	{
		while (Widget.alpha > 0)
		{
			// Alpha drops by one per second, so a fully shown ring fades in about a second.
			Widget.alpha -= Time.deltaTime;
			yield return null;
		}
		
		gameObject.SetActive(false);
	}
	
	public void FinishedFilling()
	{
		Filled = false;
		if (gameObject.activeSelf)
		{
			if (FillerSprite)
			{
				FillerSprite.fillAmount = 1.0f;
			}
			
			StopAllCoroutines();
			StartCoroutine(FadeOutTask());
		}
	}
	
	public void CancelFilling()
	{
		Filled = false;
		if (gameObject.activeSelf)
		{
			StopAllCoroutines();
			StartCoroutine(FadeOutTask());
		}
	}
}
