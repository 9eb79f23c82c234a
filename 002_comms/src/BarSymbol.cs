using UnityEngine;

/// <summary>
/// A progress bar: the main bar fills to value over max, the secondary bar (behind it) to the
/// secondary value over its own max, or the main max when that is 0. Title and value text go to
/// their labels.
/// </summary>
public class BarSymbol : MonoBehaviour, Symbolic
{
	[SymbolInternal]
	public UISprite InternalMainBar;

	[SymbolInternal]
	public UISprite InternalSecondaryBar;

	[SymbolInternal]
	public UILabel InternalTitle;

	[SymbolInternal]
	public UILabel InternalValue;

	private float mainValue;
	private float maxValue;
	private float secondaryMax;

	public float SecondaryValue { get; private set; }

	public string Title
	{
		get { return InternalTitle ? InternalTitle.text : null; }
		set
		{
			if (InternalTitle)
			{
				InternalTitle.text = value;
			}
		}
	}

	/// <summary>
	/// The value the main bar shows; tweens drive it by name.
	/// </summary>
	public float DisplayedMainValue
	{
		get { return mainValue; }
		set
		{
			mainValue = value;
			UpdateBars();
		}
	}

	public void SetValue(float value, float max)
	{
		maxValue = max;
		DisplayedMainValue = value;
	}

	public void SetSecondaryValue(float value, float max)
	{
		SecondaryValue = value;
		secondaryMax = max;
		UpdateBars();
	}

	public void SetValueString(string text)
	{
		if (InternalValue)
		{
			InternalValue.text = text;
		}
	}

	private void UpdateBars()
	{
		if (InternalMainBar)
		{
			InternalMainBar.fillAmount = Fraction(mainValue, maxValue);
		}
		if (InternalSecondaryBar)
		{
			InternalSecondaryBar.fillAmount = Fraction(SecondaryValue, secondaryMax > 0 ? secondaryMax : maxValue);
		}
	}

	private static float Fraction(float value, float max)
	{
		return max > 0 ? Mathf.Clamp01(value / max) : 0f;
	}
}
