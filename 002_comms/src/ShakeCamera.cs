/*
 * Fires one building screen shake at Scale once DelaySeconds have passed after Start or OnInit. A
 * delay of zero or less never shakes.
 */
using com.torvinex.wolf.config;
using UnityEngine;

public class ShakeCamera : ViewComponent
{
	public float DelaySeconds;

	public ScreenShakeScale Scale;

	private float left = -1f;

	private void Start()
	{
		left = DelaySeconds;
	}

	public override void OnInit()
	{
		base.OnInit();
		left = DelaySeconds;
	}

	private void Update()
	{
		if (left > 0f)
		{
			left -= Time.deltaTime;
			if (left <= 0f)
			{
				BuildingViewComponent.DoShake(Scale);
			}
		}
	}
}
