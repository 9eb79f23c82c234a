/*
 * Runs the dialog in which the player picks or changes a display name. Start fills the input's
 * placeholder with the social username when it is valid, else with a generated name, and hooks
 * input events to analytics; RandomClicked swaps in new generated names. ConfirmClicked checks the
 * name twice, queues a NamePlayerCommand, logs where the name came from, closes, and may open a
 * follow-up dialog. socialName and lastRandom are kept so the chosen name can be classed as
 * social, random or custom.
 */
using UnityEngine;
using System.Collections.Generic;
using com.torvinex.wolf.model;

public class NamePlayerDialog : BaseDialog
{
    public UILabel label;
    public UIInput input;
    [SerializeField]
    private ButtonSymbol submitButton;
    public GameObject postNamingDialog;
    public UILabel errorText;

    private TweenAlpha errorTextTween;

    private string socialName;
    private string lastRandom;

    private int numTimesRandomClicked;

    public static NamePlayerDialog Show()
    {
        var prefab = ResourceLoader.Instance.LoadWithFallback(config => config.uiConfig.nameYourVillageDialog) as GameObject;

        var dialog = RootUI.AddDialogPrefab<NamePlayerDialog>(prefab);

        return dialog;
    }

    public static NamePlayerDialog ShowRename()
    {
        var prefab = ResourceLoader.Instance.Load(Config.UIConfig.changeNameDialog);

        var dialog = RootUI.AddDialogPrefab<NamePlayerDialog>(prefab);

        return dialog;
    }

    protected override void AddTrackingParameters(Dictionary<string, string> parameters)
    {
        base.AddTrackingParameters(parameters);

        // A quantity the caller already supplied is kept; otherwise the input's length is used.
        // ig_item_group is added with Add, which throws if that key is already present.
        if (!parameters.ContainsKey("ig_item_quantity"))
        {
            parameters.Add("ig_item_quantity", input.value.Length.ToString());
        }
        parameters.Add("ig_item_group", "account creation");
    }

    protected override void Start()
    {
        base.Start();

        if (label)
        {
            label.text = Lang.Tran("name-your-village");
        }

        // Capped at 24 whatever the config says: a configured maximum of 30 gives 24, one of 16
        // gives 16.
        input.characterLimit = Mathf.Min(Config.Shared.globals.maxPlayerName, 24);

        // Each typed character is logged as an event before CharUtils decides whether to accept
        // it.
        input.onValidate = delegate(string text, int charIndex, char addedChar) {
            TrackEvent("text.input.validcheck");

            return CharUtils.ValidateNameInput(text, charIndex, addedChar);
        };

        input.onSubmit.Add(new EventDelegate(delegate() {
            TrackRanges("text.input.blur");
        }));

        input.onChange.Add(new EventDelegate(delegate() {
            TrackEvent("text.input.changed");
        }));

        TrackEvent("text.input.start");

        if (submitButton)
        {
            submitButton.Enabled = true;
        }

        socialName = CropSize(WolfSocial.GetUsername());

        // An invalid social name is dropped, so it can neither be the placeholder nor match in
        // ConfirmClicked.
        if (!PlayerInfo.IsNameValid(socialName))
        {
            socialName = null;
        }

        lastRandom = CropSize(NameGen.MakeName());

        input.defaultText = PlayerInfo.IsNameValid(socialName) ? socialName : lastRandom;

        SetErrorText(string.Empty);
    }

    protected override void Update()
    {
        base.Update();
    }

    public void RandomClicked()
    {
        // Counted for the name.changed event, and lastRandom always holds the latest generated
        // name for the source check.
        numTimesRandomClicked++;

        lastRandom = CropSize(NameGen.MakeName());
        input.value = lastRandom;
    }

    private static string CropSize(string name)
    {
        return PlayerInfo.CropName(name);
    }

    private Dictionary<string, int> CountCharacterRangeNames(string input)
    {
        var characterRanges = new Dictionary<string, int>();

        // Whitespace is skipped and other characters are tallied per range name, so "ab cd" gives
        // totals adding up to 4.
        foreach (var c in input)
        {
            if (char.IsWhiteSpace(c))
            {
                continue;
            }

            var characterRange = CharUtils.GetCharacterRangeName(c);

            int count;
            characterRanges.TryGetValue(characterRange, out count);

            characterRanges[characterRange] = count + 1;
        }

        return characterRanges;
    }

    private void TrackRanges(string eventName)
    {
        var runesTable = CountCharacterRangeNames(input.value);
        foreach (var range in runesTable)
        {
            TrackEvent(eventName, new Dictionary<string, string> {
                    { "ig_item", range.Key },
                    { "ig_item_quantity", range.Value.ToString() }
                });
        }
    }

    private void SetErrorText(string text)
    {
        if (errorText)
        {
            errorText.gameObject.SetActive(true);

            // Resetting the previous tween and setting alpha to 1 lets a new message start fully
            // visible before it fades out over 10 seconds.
            if (errorTextTween != null)
            {
                errorTextTween.ResetToBeginning();
            }
            errorText.alpha = 1.0f;
            errorText.text = text;
            errorTextTween = TweenAlpha.Begin(errorText.gameObject, 10.0f, 0.0f);
        }
    }

    public void ConfirmClicked()
    {
        var value = input.value;
        // Blank or whitespace-only input falls back to the placeholder, which is the social or
        // generated name shown.
        if (value.Trim().Length == 0)
        {
            value = input.defaultText;
        }

        var isValid = PlayerInfo.IsNameValid(value);

        TrackEvent("text.input.finish", new Dictionary<string, string> { 
                { "ig_item", !isValid ? "invalid" : "valid" },
                { "ig_item_quantity", value.Length.ToString() }
            });


        TrackRanges("text.input.finish.stat");


        if (!isValid)
        {
            SetErrorText(Lang.Tran("invalid-name", "That name is not valid"));
            return;
        }

        if (isValid)
        {
            isValid = PlayerInfo.IsYodo1NameValid(value);
            if (!isValid)
            {
                SetErrorText(Lang.Tran("invalid-valdedor-name", "This name contains an illegal content"));
                return;
            }
        }

        SetErrorText(string.Empty);

        comms.NamePlayerCommand.CreateAndEnqueue(value);

        // The source is social if the name equals socialName, random if it equals the latest
        // generated name, and custom otherwise.
        Analytics.TrackEvent("name.changed", new Dictionary<string, string> {
                { "ig_progress", numTimesRandomClicked.ToString() },
                { "app_funnel_page", value == socialName ? "social" : (value == lastRandom ? "random" : "custom") },
                { "player_name", value }
            });

        Close();

        if (postNamingDialog != null)
        {
            RootUI.AddDialogPrefab(postNamingDialog);
        }
    }

    /// <summary>
    /// Empty override, so Escape runs no code for this dialog.
    /// </summary>
    public override void CloseFromEscKey()
    {

    }
}
