using com.torvinex.wolf.config;
using UnityEngine;

public abstract class BattleDeployButton : MonoBehaviour, Symbolic {
	protected ButtonSymbol Button;

	/// Did we press it?
	public bool Selected { get; protected set; }

	/// Did we deploy and spend this button?
	public bool HaveSpent { get; protected set; }

	/// Fiddle with the user interface.
	public System.Action<BattleDeployButton, bool> OnPress;

	/// Fiddle with the user interface.
	public System.Action<BattleDeployButton> OnClick;

	public ParticleSystem SelectedEffect;

	[SerializeField]
	protected ActionHighlightUi Highlight;

	/// Deploy or select a character at a certain place.
	public abstract bool TryDeploy(Vector2 tile, bool withVisualisation);
	
	public float InternalSelectedScale        = 1.1f;
	public float InternalSelectedScaleDuration = 0.2f;
	
	/// Troop template that this button represents.
	public TroopTemplate TroopTemplate { get; protected set; }
	
	/// <summary>
	///   Used to initialize internal buttons, etc.
	/// </summary>
	public virtual void Awake() {
		Button = GetComponent<ButtonSymbol>();
		// Requires a ButtonSymbol on the same object; without one this throws.
		Button.OnPress += HandleOnPress;
		Button.OnClick += HandleOnClick;
		if (SelectedEffect) {
			SelectedEffect.enableEmission = false;
		}
		if (Highlight == null) Highlight = GetComponentInChildren<ActionHighlightUi>();
		CalculateOffsets();
	} 

	public void HandleOnPress(ButtonSymbol arg1, bool pressed) {
		if (OnPress != null) {
			// The external handler runs before the subclass hook.
			OnPress(this, pressed);
		}

		WasPressed(pressed);
	}

	protected virtual void WasPressed(bool pressed) {
	}

	public void HandleOnClick(ButtonSymbol button) {
		if (OnClick != null) {
			OnClick(this);
		}

		DoClickAction();
	}

	protected virtual void DoClickAction() {
	}

	protected void SetText(string text, int index = 0) {
		LabelSymbol label = GetComponent<LabelSymbol>();
		if (label) {
			label.SetText(text, index);
		}
	}

	/// <summary>
	///   Our selected state changed.
	/// </summary>
	public virtual void SetSelection(bool selected) {
		Selected = selected;
		if (SelectedEffect) {
			SelectedEffect.enableEmission = selected;
		}
		if (selected) {
			if (Button != null) {
				// A selected button is disabled so it cannot be pressed again until deselected.
				Button.Disable();
			}
		}
		else {
			if (Button != null) {
				Button.Enable();
			}
		}
		
		// A scale of zero, negative or exactly 1 skips the tween entirely.
		if (InternalSelectedScale > 0 && InternalSelectedScale != 1) {
			Vector3 scale = Vector3.one;
			
			if (selected) {
				// Deselecting tweens back to unit scale, so any other base scale is lost.
				scale *= InternalSelectedScale;
			}
			
			var tween = TweenScale.Begin(gameObject, InternalSelectedScaleDuration, scale);
			
			tween.method = UITweener.Method.EaseInOut;
		}
	}

	/// <summary>
	///   Does this deploy character need a target tile?
	/// </summary>
	public virtual bool CanDeploy() {
		return true;
	}

	/// Returns true if touch over the UI and should be prevented.
	/// If allowSelf is true, then returns false when blocking UI is this button itself.
	public bool DeployBlockedByUI(bool allowSelf) {
		// To use an UI button that isn't on the map.
		// Also to make sure that the player doesn't just keep clicking
		// buttons and walking off the map.
		if (RootUI.IsTouchBlockedByUI(false)) {
			var uiTouched = UICamera.hoveredObject;

			if (uiTouched != null) {
				// A cancel button under the touch always blocks, whatever allowSelf says.
				if (uiTouched.GetComponentInChildren<DeployCancelButton>() != null) {
					return true;
				}

				var hoverObject = uiTouched.GetComponentInChildren<BattleDeployButton>();
				if (hoverObject == null) {
					// Looks in parents too, so a touch on a child part of a deploy button counts
					// as that button.
					hoverObject = uiTouched.GetComponentInParent<BattleDeployButton>();
				}

				// we're blocked by other UI objects regardless
				if (hoverObject != null) {
					// if allowing self blocks then false if blocking deploy button is this instance
					if (!allowSelf || hoverObject != this) {
						// Another deploy button, or this one when self is not allowed, blocks here.
						return true;
					}
				}
				else {
					return true;
				}
			}
		}

		return false;
	}

	private void CalculateOffsets() {
	}
}
