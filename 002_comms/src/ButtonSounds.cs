/*
 * Plays sound events for a button. On Awake it uses the serialized ButtonSymbol or the nearest one
 * in its parents, and subscribes to its press, click, enable-change and click-reset events; it
 * unsubscribes on destroy. Each handler posts the configured event id and skips ids that are
 * empty.
 */
using UnityEngine;

public class ButtonSounds : MonoBehaviour , Symbolic {
    [SymbolInternal]
    [SerializeField]
    ButtonSymbol button;

    [SymbolInternal]
    [SerializeField]
    string OnPressId;
    [SymbolInternal]
    [SerializeField]
    string OnClickId;
    [SymbolInternal]
    [SerializeField]
    string OnEnabled;
    [SymbolInternal]
    [SerializeField]
    string OnDisabled;

    void Awake() {
        if (button == null) {
            button = gameObject.GetComponentInParent<ButtonSymbol>();
        }
        if (button != null) {
            button.OnClickReset += ClickReset;
            button.OnClick += Click;
            button.OnPress += Press;
            button.EnableChanged += EnableChanged;
        }
    }

    void OnDestroy() {
        if (button != null) {
            button.OnClickReset -= ClickReset;
            button.OnClick -= Click;
            button.OnPress -= Press;
            button.EnableChanged -= EnableChanged;
        }
    }

    void PostSound(string soundId) {
        if (!string.IsNullOrEmpty(soundId)) {
            Sound.PostEvent(soundId);
        }
    }

    void Click(ButtonSymbol btn) {
        PostSound(OnClickId);
    }

    /// <summary>
    /// Only the press-down edge posts a sound; the release is silent.
    /// </summary>
    void Press(ButtonSymbol btn, bool pressed) {
        if (pressed) {
            PostSound(OnPressId);
        }
    }

    void EnableChanged(ButtonSymbol btn, bool enabled) {
        PostSound(enabled ? OnEnabled : OnDisabled);
    }

    /// <summary>
    /// After a click reset, Click is subscribed again on the button that was passed in.
    /// </summary>
    void ClickReset(ButtonSymbol btn) {
        if (btn != null) {
            btn.OnClick += Click;
        }
    }
}
