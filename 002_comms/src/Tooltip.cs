using UnityEngine;

/// <summary>
/// A tooltip view: title and description labels and an optional call-to-action button.
/// </summary>
public class Tooltip : MonoBehaviour, Symbolic
{
	public UILabel Title;
	public UILabel Desc;
	public ButtonSymbol CtaButton;

	/// <summary>
	/// Fills the labels with the given texts; an empty CTA text hides the button.
	/// </summary>
	public void SetUpTextDirectly(string title, string desc, string cta)
	{
		PopulateUtil.Activate(Title, title);
		PopulateUtil.Activate(Desc, desc);
		if (CtaButton)
		{
			CtaButton.SetText(cta);
			CtaButton.gameObject.SetActive(!string.IsNullOrEmpty(cta));
		}
	}
}
