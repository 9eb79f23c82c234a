/*
 * Drives a purchase button that shows zero, one or two resource costs and swaps between a normal,
 * a free and a claim button. Awake routes each assigned button's click into HandleClick, which
 * forwards it to the Clicked delegate. SetupCosts picks a button through the virtual
 * GetButtonToUse, shows the cost symbols that fit the cost count and use, switches between the
 * skip and regular asset groups, and activates only the chosen button. SetButtonEnabled resolves
 * its button the same way, so an override changes both.
 */
using UnityEngine;

/// <summary>
/// This button allows you to setup up to two currency costs as 4th wall or skip button.
/// </summary>
public class MultiCostButton : MonoBehaviour, Symbolic
{
	public enum ButtonUse
	{
		Regular,
		Skip,
		Free,
		Claim,
		Cap,
	}

	[SerializeField]
	protected ButtonSymbol NormalButton;
	[SerializeField]
	private ButtonSymbol FreeButton;
	[SerializeField]
	private ButtonSymbol ClaimButton;
	[SerializeField]
	protected ResourceAmountSymbol InternalOneCostResource;
	[SerializeField]
	private ResourceAmountSymbol InternalTwoCostResourceOne;
	[SerializeField]
	private ResourceAmountSymbol InternalTwoCostResourceTwo;
	[SerializeField]
	private UILabel SkipAmountLabel;
	[SerializeField]
	private GameObject SkipAssets;
	[SerializeField]
	protected GameObject RegularAssets;

	/// <summary>
	/// Set by each SetupCosts call and compared against each button to decide which one stays
	/// active.
	/// </summary>
	private ButtonSymbol activeButton;

	public System.Action<ButtonSymbol> Clicked;

	public void Awake()
	{
		if (NormalButton) { NormalButton.ResetOnClick(HandleClick); }
		if (FreeButton) { FreeButton.ResetOnClick(HandleClick); }
		if (ClaimButton) { ClaimButton.ResetOnClick(HandleClick); }
	}

	/// <summary>
	/// Regular, Cap and Skip all map to NormalButton and differ only in which cost symbols and
	/// asset group SetupCosts shows. A use whose button field is unassigned yields null.
	/// </summary>
	protected virtual ButtonSymbol GetButtonToUse(ButtonUse buttonUse)
	{
		// This local shadows the field, so the method leaves the field unchanged.
		ButtonSymbol activeButton = null;

		switch (buttonUse)
		{
			case ButtonUse.Regular:
			case ButtonUse.Cap:
				activeButton = NormalButton;
				break;
			case ButtonUse.Skip:
				activeButton = NormalButton;
				break;
			case ButtonUse.Free:
				activeButton = FreeButton;
				break;
			case ButtonUse.Claim:
				activeButton = ClaimButton;
				break;
		}

		return activeButton;
	}

	public void SetupCosts(com.torvinex.wolf.config.Resource[] costs, ButtonUse buttonUse)
	{
		activeButton = GetButtonToUse(buttonUse);

		if ( costs == null || costs.Length == 0 )
		{
			//No resource costs to show
			SetUpResourceSymbolVisibility(false, false);
		}
		else if ( costs.Length == 1 )
		{
			// 1 resource to display.
			SetUpResourceSymbolVisibility(buttonUse != ButtonUse.Skip, false);
			// For Skip, the single cost's amount is written to SkipAmountLabel as plain text, and
			// the one-cost symbol stays hidden.
			if (buttonUse == ButtonUse.Skip)
			{
				if(SkipAmountLabel != null)
				{
					SkipAmountLabel.text = (costs[0].amount).ToString();
				}
			}
			else
			{
				InternalOneCostResource.SetCost(costs[0]);
			}
		}
		else if ( costs.Length >= 2 )
		{
			//2 resources to display.
			if (buttonUse == ButtonUse.Cap)
			{
				// Cap shows progress on the one-cost symbol. It takes its icon from costs[1] and
				// gets a label such as "3 / 10" for amounts 3 and 10, which is marked exempt from
				// localisation.
				SetUpResourceSymbolVisibility(true, false);

				InternalOneCostResource.SetCost(costs[1]);
				InternalOneCostResource.SetLabel((costs[0].amount) + " / " + (costs[1].amount));
				if (InternalOneCostResource.InternalLabel != null)
				{
					InternalOneCostResource.InternalLabel.localisationExempt = true;
				}
			}
			else
			{
				// Any other use with two or more costs shows the first two on the paired symbols.
				// Entries after the second are not shown.
				SetUpResourceSymbolVisibility(false, true);

				InternalTwoCostResourceOne.SetCost(costs[0]);
				InternalTwoCostResourceTwo.SetCost(costs[1]);
			}
		}

		//Setup the active button
		GameObjectUtils.SetActiveIfExists(SkipAssets, buttonUse == ButtonUse.Skip);
		GameObjectUtils.SetActiveIfExists(RegularAssets, buttonUse != ButtonUse.Skip);

		// Each of the three buttons is active only if it is the one GetButtonToUse chose.
		GameObjectUtils.SetActiveIfExists(NormalButton, NormalButton == activeButton);
		GameObjectUtils.SetActiveIfExists(FreeButton, FreeButton == activeButton);
		GameObjectUtils.SetActiveIfExists(ClaimButton, ClaimButton == activeButton);
	}

	public void SetButtonEnabled(ButtonUse buttonUse, bool enabled)
	{
		var btn = GetButtonToUse(buttonUse);
		if (btn != null)
		{
			btn.Enabled = enabled;
		}
	}

	private void SetUpResourceSymbolVisibility(bool one, bool two)
	{
		GameObjectUtils.SetActiveIfExists(InternalOneCostResource, one);
		GameObjectUtils.SetActiveIfExists(InternalTwoCostResourceOne, two);
		GameObjectUtils.SetActiveIfExists(InternalTwoCostResourceTwo, two);
	}

	public void SetText(string translatedText, bool removeTranslations = false)
	{
		if(NormalButton) { NormalButton.SetText(translatedText, 0, removeTranslations); }
		if(FreeButton) { FreeButton.SetText(translatedText, 0, removeTranslations); }
		if(ClaimButton) { ClaimButton.SetText(translatedText, 0, removeTranslations); }
	}

	private void HandleClick(ButtonSymbol button) { if (Clicked != null) Clicked(button); }
	/// <summary>
	/// Replaces every existing subscriber rather than adding one. Passing null leaves Clicked
	/// empty, so clicks go nowhere.
	/// </summary>
	public void ResetOnClick(System.Action<ButtonSymbol> newOnClick = null) { Clicked = null; if (newOnClick != null) Clicked += newOnClick; }
}
