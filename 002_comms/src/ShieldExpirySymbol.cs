/*
 * Shows how long the player's shield lasts, refreshing a label whenever the rounded remaining time
 * changes and hiding the display when no shield date is set.
 */
using UnityEngine;

public class ShieldExpirySymbol : MonoBehaviour, Symbolic
{
	public UILabel InternalTimeLbl;
	public GameObject InternalDisplay;

	/// <summary>
	/// Starts at the maximum so the first Update always draws.
	/// </summary>
	private long lastSeconds = long.MaxValue;
	private bool wasExpired;

	void Update()
	{
		UserProfile profile = UserProfile.Current;
		if (profile != null && InternalTimeLbl)
		{
			System.DateTime expiryTime = profile.Records.ShieldExpiryTime;
			System.TimeSpan remainingTime = expiryTime - ServerTime.Instance.GetCurrentTime();
			long seconds;
			// From one hour up, time is rounded down to whole minutes so the label updates once a
			// minute, e.g. 1h30m20s gives 90 × 60 = 5400.
			if (remainingTime.TotalHours >= 1.0f)
			{
				seconds = 60 * (long) remainingTime.TotalMinutes;
			}
			else
			{
				seconds = (long) remainingTime.TotalSeconds;
			}

			if (seconds != lastSeconds)
			{
				lastSeconds = seconds;

				// An expiry year of 2000 or earlier counts as no shield and hides the display.
				if (expiryTime.Year > 2000)
				{
					if (remainingTime.TotalSeconds > 0)
					{
						wasExpired = false;
						SetVisible(true);
						InternalTimeLbl.text = DateUtils.CreateFriendlyTimeSpanString(remainingTime, string.Empty, false);
					}
					else
					{
						// The expired text is written once per expiry, not every second afterward.
						if (!wasExpired)
						{
							wasExpired = true;
							SetVisible(true);
							InternalTimeLbl.text = Lang.Tran("shield-expired");
						}
					}
				}
				else
				{
					SetVisible(false);
				}
			}
		}
	}

	void SetVisible(bool visible)
	{
		// Hides just InternalDisplay when assigned; otherwise the whole object, which stops these
		// Updates until something reactivates it.
		if (InternalDisplay)
		{
			InternalDisplay.SetActive(visible);
		}
		else if (this)
		{
			gameObject.SetActive(visible);
		}
	}
}
