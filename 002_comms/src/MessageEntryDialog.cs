/*
 * Collects a line of text from the player in a dialog with a title, a description and a submit
 * button. Show and ShareReplay load different configured prefabs and share ShowPrefab, which sets
 * the Finished callback and the labels. SubmitKick checks the text (name validity, then either the
 * caller's SubmitPredicate or MinLength) and closes with Submitted set. Close raises Finished once
 * whether or not the text was submitted, so listeners read Submitted to tell the cases apart.
 * TextChange writes a red length or validity hint into the description label when
 * DisplayMaxMinTextLength is on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MessageEntryDialog : BaseDialog
{
    /// <summary>
    /// MinLength applies only when no SubmitPredicate is set; a set predicate replaces the length
    /// check entirely.
    /// </summary>
    public int MinLength = 1;
    public System.Predicate<string> SubmitPredicate;

    [SerializeField]
    protected UILabel descLabel;

    [SerializeField]
    protected UIInput inputLabel;

    [SerializeField]
    protected ButtonSymbol submitButton;

    /// <summary>
    /// Holds the result of the last name check in SubmitKick. TextChange shows the illegal-content
    /// hint once, then resets this to true.
    /// </summary>
    private bool isPassYodo1ValidName = true;


    public event Action<MessageEntryDialog> Finished;

    public bool Submitted { get; private set; }

    /// <summary>
    /// Off by default, so TextChange leaves the description label untouched while the player types.
    /// </summary>
    public bool DisplayMaxMinTextLength { private get; set; }

    // Awake runs before BaseDialog
    protected void Awake()
    {
        // default validator if callers haven't set one
        if (inputLabel)
        {
            // TextChange is registered only when the default validator is installed here, so a
            // prefab that already has a validator gets no hints while typing.
            if (inputLabel.onValidate == null)
            {
                inputLabel.onValidate = CharUtils.ValidateBasicInput;
                EventDelegate.Add(inputLabel.onChange, TextChange);
            }
            inputLabel.label.text = Lang.Tran("tap-to-enter-message", "Tap to enter your message...");
        }
    }

    private void OnDestroy()
    {
        EventDelegate.Remove(inputLabel.onChange, TextChange);
    }

    public void SubmitKick()
    {
        // Despite its name this flag ends up true when the text has a non-space character or is
        // empty, and then holds the name-check result; an empty text is left to the length check.
        bool didInputSpaceOnly = false;
        if (!string.IsNullOrEmpty(inputLabel.value))
        {
            foreach (var chars in inputLabel.value)
            {
                if (chars != ' ')
                {
                    didInputSpaceOnly = true;
                }
            }
        }
        else
        {
            didInputSpaceOnly = true;
        }
        if (didInputSpaceOnly)
        {
            // An empty text skips the name check and moves on to the length check. A spaces-only
            // text never reaches this point, so SubmitKick does nothing for it and the dialog
            // stays open.
            didInputSpaceOnly = inputLabel.value.Length == 0 || PlayerInfo.IsYodo1NameValid(inputLabel.value);
            isPassYodo1ValidName = didInputSpaceOnly;
            if (!isPassYodo1ValidName)
            {
                // The illegal-content message appears only if DisplayMaxMinTextLength is on and
                // neither length hint takes priority.
                TextChange();
            }
        }
        if (didInputSpaceOnly)
        {
            // && binds tighter than ||, so a set predicate alone decides. Without one, MinLength 1
            // rejects an empty text and accepts "a".
            if (SubmitPredicate != null && SubmitPredicate(inputLabel.value) || SubmitPredicate == null && inputLabel.value.Length >= MinLength)
            {
                // Submitted is set before Close so that Finished listeners already see it as true.
                Submitted = true;
                Close();
            }
        }
    }

    /// <summary>
    /// Replacing the validator after Awake neither adds nor removes the TextChange handler.
    /// </summary>
    public UIInput.OnValidate Validate
    {
        get { return inputLabel.onValidate; }
        set { inputLabel.onValidate = value; }
    }

    /// <summary>
    /// This is also the bound TextChange compares against: a length at or above it shows the max
    /// hint.
    /// </summary>
    public int MaxLength
    {
        get { return inputLabel.characterLimit; }
        set { inputLabel.characterLimit = value; }
    }

    public string InputHintText
    {
        get { return inputLabel.defaultText; }
        set { inputLabel.defaultText = value; }
    }

    public string InputValue
    {
        get { return inputLabel.value; }
        set
        {
            // The value goes through the localisation post-processing before it reaches the input.
            string lStr = LangLocaliseTest.PostProcessUILabel(null, value, false);
            inputLabel.value = lStr;
            if (string.IsNullOrEmpty(InputHintText))
            {
                inputLabel.label.text = lStr;
            }
        }
    }

    public override void Close()
    {
        // The IsClosed guard keeps Finished from firing a second time when Close is called again.
        if (!IsClosed)
        {
            if (Finished != null)
            {
                Finished(this);
            }
            base.Close();
        }
    }

    public void TextChange()
    {
        if(DisplayMaxMinTextLength)
        {
            // Checks run in the order max, min, name. With MaxLength 20 and MinLength 3, a
            // 20-character text shows the max hint and a 2-character text shows the min hint.
            if (inputLabel.value.Length >= MaxLength)
            {
                var replacements = new Dictionary<string, string> { { "character-limit", MaxLength.ToString() } };
                descLabel.color = Color.red;
                descLabel.text = Lang.Tran("message-entry-max-text", replacements, "Max character limit of [character-limit]");
            }
            else if (inputLabel.value.Length < MinLength)
            {
                var replacements = new Dictionary<string, string> { { "character-limit", MinLength.ToString() } };
                descLabel.color = Color.red;
                descLabel.text = Lang.Tran("message-entry-min-text", replacements, "Min character limit of [character-limit]");
            }
            else if (!isPassYodo1ValidName)
            {
                descLabel.color = Color.red;
                descLabel.text = Lang.Tran("invalid-valdedor-name", "This name contains an illegal content");
                isPassYodo1ValidName = true;
            }
            else
            {
                descLabel.text = string.Empty;
            }
        }
    }

    public static MessageEntryDialog ShareReplay(string title, string desc = null, string cta = null, Action<MessageEntryDialog> finished = null)
    {
        var prefab = ResourceLoader.Instance.LoadWithFallback(config => config.uiConfig.shareReplayDialog) as GameObject;
        return ShowPrefab(prefab, title, desc, cta, finished);
    }

    public static MessageEntryDialog Show(string title, string desc = null, string cta = null, Action<MessageEntryDialog> finished = null)
    {
        var prefab = ResourceLoader.Instance.LoadWithFallback(config => config.uiConfig.messageEntryDialog) as GameObject;
        return ShowPrefab(prefab, title, desc, cta, finished);
    }

    private static MessageEntryDialog ShowPrefab(GameObject prefab, string title, string desc = null, string cta = null, Action<MessageEntryDialog> finished = null)
    {
        var d = RootUI.AddDialogPrefab<MessageEntryDialog>(prefab);
        // Assigning the event from inside the class replaces any earlier subscribers with this one
        // callback, which may be null.
        d.Finished = finished;
        if (d.Dialog)
        {
            d.Dialog.Title = title;
        }
        if (d.descLabel)
        {
            d.descLabel.text = desc;
        }
        if (d.submitButton)
        {
            // A null or empty call-to-action falls back to the localised continue text.
            d.submitButton.SetText(!string.IsNullOrEmpty(cta) ? cta : Lang.Tran("button-continue"));
        }
        return d;
    }
}
