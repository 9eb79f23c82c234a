/*
 * Ticks a number label from its shown value toward a target over a fixed time. It can also flash
 * the signed change on a second label and tint the number by its fraction of a desired value.
 * SetValue sets the target and the rate. Update advances the value each frame and calls
 * UpdateNumber only when the rounded value changes. UpdateNumber writes the text and picks a
 * colour.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class NumberTickerLabel : MonoBehaviour
{
	[SerializeField]
	private UILabel targetLabel;
	[SerializeField]
	private UILabel accompanyingLabel;
	[SerializeField]
	private List<Color> colourRange;
	[SerializeField]
	private List<float> valueRange;

	[SerializeField]
	private float tickingUpTime = 2.0f;
	[SerializeField]
	private float accompanyingLabelFadeInTime = 0.5f;
	[SerializeField]
	private float accompanyingLabelFadeStayFadedInTime = 1.5f;
	[SerializeField]
	private float accompanyingLabelFadeOutTime = 0.5f;

	/// <summary>
	/// int.MinValue marks that nothing has been shown yet. SetValue raises any negative value to 0
	/// before computing the change.
	/// </summary>
	private float currentValue = int.MinValue;
	private int currentValueRounded = int.MinValue;

	private int targetValue;
	private float updateRate;

	private int currentColourIndex = -1;

	private Holoville.HOTween.Sequence sequence;

    private int desiredValue;

	private void Awake()
	{
		if (targetLabel == null)
		{
			targetLabel = GetComponent<UILabel>();
			if (targetLabel == null) targetLabel = GetComponentsInChildren<UILabel>(true).FirstOrDefault();
		}

		if (accompanyingLabel != null)
		{
			accompanyingLabel.alpha = 0;
		}
	}
	
	private void Update()
	{
		if (currentValueRounded != targetValue)
		{
			var old = currentValueRounded;
			currentValue += updateRate * Time.deltaTime;
			currentValueRounded = Mathf.RoundToInt(currentValue);

			// Clamps once the value passes the target in its direction of travel. A zero rate
			// snaps straight to the target.
			if (currentValueRounded > targetValue && updateRate >= 0)
			{
				currentValueRounded = targetValue;
				currentValue = targetValue;
			}
			else if (currentValueRounded < targetValue && updateRate <= 0)
			{
				currentValueRounded = targetValue;
				currentValue = targetValue;
			}

			if (currentValueRounded != old)
			{
				UpdateNumber();
			}
		}
	}

    public void SetDesiredValue(int value)
    {
        desiredValue = value;
    }

	public void SetValue(int value, bool instant = false)
	{
		targetValue = value;

		if (currentValue < 0)
		{
			currentValue = 0;
		}

		float difference = targetValue - currentValue;

		if (instant)
		{
			currentValue = targetValue;
			currentValueRounded = targetValue;
			UpdateNumber();
		}
		else
		{
			// The whole change takes tickingUpTime seconds. Going from 100 to 500 with the default
			// 2 seconds gives 200 per second.
			updateRate = difference / tickingUpTime;

			if (accompanyingLabel != null)
			{
				var differenceRounded = Mathf.RoundToInt(difference);

				if (differenceRounded != 0)
				{
					if (differenceRounded > 0)
					{
						accompanyingLabel.text = "+" + differenceRounded;
					}
					else
					{
						accompanyingLabel.text = differenceRounded.ToString();
					}							

					// Fades in, holds, then fades out. The middle tween keeps alpha at 1, so it
					// only adds delay.
					sequence = new Holoville.HOTween.Sequence();
					sequence.Append(Holoville.HOTween.HOTween.To(accompanyingLabel, accompanyingLabelFadeInTime, new Holoville.HOTween.TweenParms().Prop("alpha", 1).Ease(Holoville.HOTween.EaseType.EaseOutBack)));
					sequence.Append(Holoville.HOTween.HOTween.To(accompanyingLabel, accompanyingLabelFadeStayFadedInTime, new Holoville.HOTween.TweenParms().Prop("alpha", 1).Ease(Holoville.HOTween.EaseType.EaseOutBack)));
					sequence.Append(Holoville.HOTween.HOTween.To(accompanyingLabel, accompanyingLabelFadeOutTime, new Holoville.HOTween.TweenParms().Prop("alpha", 0).Ease(Holoville.HOTween.EaseType.EaseOutBack)));
					sequence.Play();
				}
			}
		}
	}

	private void UpdateNumber()
	{
		if (targetLabel != null)
		{
			targetLabel.text = StringUtils.AddCommasToNumber(currentValueRounded);
		}

        if (desiredValue > 0 && colourRange != null && valueRange != null)
		{
	        // Picks the first colour whose valueRange bound is above this fraction, otherwise the
	        // last colour, so valueRange needs at least one entry fewer than colourRange. For
	        // example, bounds 0.5 and 1.0 with three colours and 60 of 100 give 0.6, which selects
	        // colour 1.
	        var scaledCurrentValue = (float)currentValueRounded/(float)desiredValue;

			if (colourRange != null && valueRange != null)
			{
				for (int i = 0; i < colourRange.Count; ++i)
				{
					if (i == colourRange.Count-1)
					{
						SetColourIndex(i);
						break;
					}

					if (scaledCurrentValue < valueRange[i])
					{
						SetColourIndex(i);
						break;
					}
				}
			}
		}
	}

	private void SetColourIndex(int index)
	{
		// The colour is applied only when the index changes.
		if (currentColourIndex != index)
		{
			currentColourIndex = index;
			if (currentColourIndex >= 0 && currentColourIndex < colourRange.Count && targetLabel != null)
			{
				targetLabel.color = colourRange[currentColourIndex];
			}
		}
	}

	private void OnDestroy()
	{
		if (sequence != null)
		{
			sequence.Kill();
		}
	}
}
