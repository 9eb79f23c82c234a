/*
 * Each frame, Label shows the "full" text once the profile's RARE_METAL amount reaches its cap.
 * Otherwise it shows the time left until the last stone harvest time plus the configured recharge
 * delay, measured against server time, or stays empty once that moment has passed. Start disables
 * the component when there is no session profile, and calls Update once so the text is set
 * immediately.
 */
using System;
using UnityEngine;
using com.torvinex.wolf.config;

public class StoneCountdownLabel : MonoBehaviour
{
	public UILabel Label;

	private StoredResources observedResources;
	private UserProfile profile;
	
	private string fullText;

	// Use this for initialization
	private void Start()
	{
		if (!Session.HasProfile)
		{
			enabled = false;
			return;
		}

		profile = Session.Instance.Profile;
		
		fullText = Lang.Tran("stone-full", "FULL");
		Update();
	}

	private void Update()
	{
		// No label? Quit out
		if (!Label)
		{
			return;
		}

		bool isFull = profile.Resources.Get(ResourceType.RARE_METAL) >=
			profile.Resources.GetCap(ResourceType.RARE_METAL);

		if (isFull)
		{
			Label.text = fullText;
		}
		else
		{
			uint stoneRegenDelay = Config.Shared.globals.stoneRechargeTimeSeconds;
			DateTime regenTime = profile.Records.stonesHarvestTime.AddSeconds(stoneRegenDelay);
			TimeSpan timeUntilFull = regenTime - ServerTime.Instance.GetCurrentTime();

			if (timeUntilFull.TotalSeconds >= 0)
			{
				Label.text = DateUtils.CreateFriendlyTimeSpanString(timeUntilFull, string.Empty, false);
			}
			else
			{
				Label.text = string.Empty;
			}
		}
	}
}
