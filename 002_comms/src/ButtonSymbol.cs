/*
 * Awake routes NGUI clicks and presses into HandleClick and HandlePress, and both return at once
 * while buttonEnabled is false. The shown sprite comes from two separate inputs, buttonEnabled and
 * the visual state. Either one alone can select the disabled sprite, so an enabled button can
 * still look disabled.
 */
using System;
using UnityEngine;

/// <summary>
/// A button: NGUI clicks and presses on its object reach the listeners of OnClick and OnPress, and
/// a click also calls ClickFunctionName on the scripts of Target (as set in the prefab). A disabled
/// button ignores both.
/// </summary>
public class ButtonSymbol : MonoBehaviour, Symbolic
{
	public enum ButtonState
	{
		Normal,
		Down,
		Disabled
	}

	[SymbolInternal]
	public GameObject Target;

	[SymbolInternal]
	public string ClickFunctionName;

	[SymbolInternal]
	public UISprite InternalBackground;

	[SymbolInternal]
	public UILabel[] InternalLabels;

	[SymbolInternal]
	public GameObject InternalCountIcon;

	[SymbolInternal]
	[SerializeField]
	private string normalSprite;

	[SymbolInternal]
	[SerializeField]
	private string downSprite;

	[SymbolInternal]
	[SerializeField]
	private string disabledSprite;

	[SymbolInternal]
	[SerializeField]
	private bool buttonEnabled = true;

	public event Action<ButtonSymbol> OnClick;
	public event Action<ButtonSymbol> OnClickReset;
	public event Action<ButtonSymbol, bool> OnPress;
	public event Action<ButtonSymbol, bool> EnableChanged;

	/// <summary>
	/// This is visual only: Disabled here does not block clicks, while buttonEnabled does.
	/// </summary>
	private ButtonState state = ButtonState.Normal;

	public bool Enabled
	{
		get { return buttonEnabled; }
		set
		{
			// The setter ignores a repeated value, so EnableChanged fires only on a real change.
			if (buttonEnabled != value)
			{
				buttonEnabled = value;
				UpdateSprite();
				if (EnableChanged != null)
				{
					EnableChanged(this, value);
				}
			}
		}
	}

	public string InternalNormalSprite
	{
		get { return normalSprite; }
		set
		{
			normalSprite = value;
			UpdateSprite();
		}
	}

	void Awake()
	{
		UIEventListener listener = UIEventListener.Get(gameObject);
		listener.onClick += HandleClick;
		listener.onPress += HandlePress;
		// This applies the serialized sprites once at startup, before any state change.
		UpdateSprite();
	}

	public void Enable()
	{
		Enabled = true;
	}

	public void Disable()
	{
		Enabled = false;
	}

	/// <summary>
	/// Enables the button while it keeps showing its disabled sprite.
	/// </summary>
	public void EnableUsingDisabledState()
	{
		Enabled = true;
		SetState(ButtonState.Disabled);
	}

	public void SetState(ButtonState newState)
	{
		state = newState;
		UpdateSprite();
	}

	/// <summary>
	/// Replaces every click listener with the handler; listeners that must stay (sounds) re-attach
	/// on OnClickReset.
	/// </summary>
	public void ResetOnClick(Action<ButtonSymbol> handler)
	{
		// Assigning replaces every subscriber, including any attached earlier through +=.
		OnClick = handler;
		if (OnClickReset != null)
		{
			OnClickReset(this);
		}
	}

	public void SetText(string text, int index = 0, bool removeTranslations = false, bool addCountIconToggle = true)
	{
		// When the index is out of range or the label is missing, the text is dropped, but the
		// count icon is still toggled.
		if (InternalLabels != null && index < InternalLabels.Length && InternalLabels[index])
		{
			UILabel label = InternalLabels[index];
			if (removeTranslations)
			{
				label.localisationExempt = true;
			}
			label.text = text;
		}
		if (InternalCountIcon)
		{
			InternalCountIcon.SetActive(addCountIconToggle);
		}
	}

	private void HandleClick(GameObject go)
	{
		if (!buttonEnabled)
		{
			return;
		}
		if (OnClick != null)
		{
			OnClick(this);
		}
		// The prefab's target is notified after the OnClick listeners have run.
		if (Target && !string.IsNullOrEmpty(ClickFunctionName))
		{
			UICamera.Notify(Target, ClickFunctionName, null);
		}
	}

	private void HandlePress(GameObject go, bool pressed)
	{
		if (!buttonEnabled)
		{
			return;
		}
		// A Disabled visual state survives presses, which is why EnableUsingDisabledState keeps
		// its look. Otherwise a release always resets the state to Normal.
		if (state != ButtonState.Disabled)
		{
			SetState(pressed ? ButtonState.Down : ButtonState.Normal);
		}
		if (OnPress != null)
		{
			OnPress(this, pressed);
		}
	}

	private void UpdateSprite()
	{
		if (!InternalBackground)
		{
			return;
		}
		string sprite = normalSprite;
		// The disabled look wins over the pressed one. An empty alternative falls back to the
		// normal sprite; for example, Down with no downSprite shows normalSprite. If the result is
		// empty, the current sprite stays.
		if (!buttonEnabled || state == ButtonState.Disabled)
		{
			sprite = string.IsNullOrEmpty(disabledSprite) ? normalSprite : disabledSprite;
		}
		else if (state == ButtonState.Down)
		{
			sprite = string.IsNullOrEmpty(downSprite) ? normalSprite : downSprite;
		}
		if (!string.IsNullOrEmpty(sprite))
		{
			InternalBackground.spriteName = sprite;
		}
	}
}
