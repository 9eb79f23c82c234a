/*
 * Shows one language flag and marks it when it is the device's current language. For any other
 * language it wires a click that clears font replacements, stores the new language with a changed
 * flag, and restarts the app behind a transition.
 */
using System;
using UnityEngine;
using com.torvinex.wolf.langconfig;

public class SettingsLanguageFlag : MonoBehaviour
{
    [SerializeField] private UISprite imageSprite;
    [SerializeField] private ButtonSymbol flagButton;
    [SerializeField] private GameObject selectedIcon;

    public void Setup(SettingsLanguageTab.ItemInfo info)
    {
        imageSprite.spriteName = info.imageName;
        flagButton.InternalNormalSprite = info.imageName;
        bool currentlySelected = DeviceSettings.Language == info.language;
        selectedIcon.SetActive(currentlySelected);


        // The current language gets no click handler, so tapping its flag does nothing.
        if (!currentlySelected)
        {
            flagButton.OnClick += new Action<ButtonSymbol>((ButtonSymbol button) =>
            {
                this.ChangeLanguage(info.language);
            });
        }
    }

    private void ChangeLanguage(string newLanguage)
    {
        FontReplacementSet.Clear();
        AssignNewLanguage(newLanguage);
    }

    private static void AssignNewLanguage(string newLanguage)
    {
        DeviceSettings.Language = newLanguage;
        DeviceSettings.LanguageChanged = true;

        var l = Transition.Show(TransitionType.Default);
        App.Instance.Restart(l);
    }
}
