/*
 * Turns a click into a two-step exit. The first click shows the anchored tooltip with this title
 * and a confirm button. Pressing that confirm button disables this button and raises Confirmed.
 * With no listeners on Confirmed the confirm press does nothing, and without a tooltip anchor the
 * click itself does nothing.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(ButtonSymbol))]
public class ExitBattleButton : MonoBehaviour, Symbolic {
	private ButtonSymbol btn;
	
	public event Action Confirmed;	

	public TooltipAnchor TooltipAnchor;
	
	public string ConfirmText;	
	public string TitleText;

	void Start () {
		if(TooltipAnchor) {
			TooltipAnchor.CtaEnabled = true;
		}
		
		btn = GetComponent<ButtonSymbol>();
		btn.OnClick += HandleOnClick;
		btn.Enable();
	}

	void HandleExit (ButtonSymbol button) {
		if (Confirmed != null) {
			btn.Disable();
			Confirmed();
		}
	}

	private void HandleOnClick (ButtonSymbol button) {
		if (TooltipAnchor != null) {
			TooltipAnchor.ShowTooltip();

			if (TooltipAnchor.DisplayedTooltip != null) {
				Tooltip tooltip = TooltipAnchor.DisplayedTooltip;

				if (tooltip.Title != null) {
					tooltip.Title.text = TitleText;
				}

				if (tooltip.CtaButton != null) {
					tooltip.CtaButton.SetText(ConfirmText);
					tooltip.CtaButton.gameObject.SetActive(true);
					tooltip.CtaButton.ResetOnClick(HandleExit);
				}
			}
		}
	}
}
