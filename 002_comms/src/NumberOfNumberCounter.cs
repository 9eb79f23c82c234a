/// <summary>
/// Animates a "count of total" label. Whenever CountingNumber is set, including once at
/// construction, the label text is rebuilt through the number-of-number translation with
/// comma-formatted numerator and denominator. StartTween eases CountingNumber toward endNumber over
/// timeToComplete seconds with HOTween, so each tweened step refreshes the label.
/// </summary>
public class NumberOfNumberCounter
{
	UILabel countLabel;
	int endNumber;
	int totalNumber;
	int secondNumber;
	float timeToComplete;

	int countingNumber;

	public NumberOfNumberCounter(int countingNumber, int endNumber, int totalNumber, float timeToComplete, UILabel countLabel)
	{
		CountingNumber = countingNumber;
		this.endNumber = endNumber;
		this.totalNumber = totalNumber;
		this.timeToComplete = timeToComplete;
		this.countLabel = countLabel;

		TotalEventPoints();
	}

	public int CountingNumber
	{
		get { return countingNumber; }
		set
		{
			countingNumber = value; 
			TotalEventPoints();
		}
	}

	public void StartTween()
	{
		CreateTween(endNumber, timeToComplete);
	}

	void CreateTween(int endNumber, float timeToComplete)
	{
		// Stops any tween already running on this counter so two tweens never drive CountingNumber
		// at once.
		Holoville.HOTween.HOTween.Kill(this);
		
		Holoville.HOTween.TweenParms tp = new Holoville.HOTween.TweenParms();
		// HOTween finds the property by this name, so renaming CountingNumber breaks the
		// animation.
		tp.NewProp("CountingNumber", endNumber);
		tp.Ease(Holoville.HOTween.EaseType.EaseInCirc);
		Holoville.HOTween.HOTween.To(this, timeToComplete, tp);
	}

	void TotalEventPoints()
	{
		if (countLabel != null)
		{
			countLabel.text = Lang.Tran("number-of-number", new System.Collections.Generic.Dictionary<string, string> {
				{ "Numerator", StringUtils.AddCommasToNumber(countingNumber) },
				{ "Denominator", StringUtils.AddCommasToNumber(totalNumber) }
			});
		}
	}
}
