using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A message dialog: title, headline and body text with a row of buttons. Each button runs its
/// action and, while CloseOnClick is set, closes the dialog; with no buttons given, one "OK" button
/// closes it.
/// </summary>
public class BasicDialog : BaseDialog
{
	private const string PrefabFolder = "UI/BasicDialog/";
	private const string DefaultLayout = "body";

	public class DialogData
	{
		/// <summary>
		/// The name of the dialog's prefab in the basic dialog folder.
		/// </summary>
		public string Layout;
		public string Title;
		public string Headline;
		public string Body;
		public Dictionary<string, Action> Buttons;

		public DialogData() : this(DefaultLayout)
		{
		}

		public DialogData(string layout)
		{
			Layout = layout;
		}
	}

	public UILabel HeadlineLabel;
	public UILabel BodyLabel;
	public ButtonSymbol ButtonPrefab;
	public GameObject ButtonContainer;

	public bool CloseOnClick = true;

	public static BasicDialog Show(string body)
	{
		return Show(new DialogData { Body = body });
	}

	public static BasicDialog Show(string body, Dictionary<string, Action> buttons)
	{
		return Show(new DialogData { Body = body, Buttons = buttons });
	}

	public static BasicDialog Show(DialogData data)
	{
		GameObject prefab = ResourceLoader.Instance.Load<GameObject>(PrefabFolder + data.Layout);
		if (!prefab)
		{
			prefab = ResourceLoader.Instance.Load<GameObject>(PrefabFolder + DefaultLayout);
		}
		BasicDialog dialog = RootUI.AddDialogPrefab<BasicDialog>(prefab);
		if (dialog)
		{
			dialog.Setup(data);
		}
		return dialog;
	}

	private void Setup(DialogData data)
	{
		if (Dialog)
		{
			Dialog.Title = data.Title;
		}
		SetLabel(HeadlineLabel, data.Headline);
		SetLabel(BodyLabel, data.Body);

		Dictionary<string, Action> buttons = data.Buttons;
		if (buttons == null || buttons.Count == 0)
		{
			buttons = new Dictionary<string, Action> { { Lang.Tran("button-ok", "OK"), null } };
		}
		if (ButtonPrefab && ButtonContainer)
		{
			foreach (KeyValuePair<string, Action> entry in buttons)
			{
				ButtonSymbol button = NGUITools.AddChild(ButtonContainer, ButtonPrefab.gameObject).GetComponent<ButtonSymbol>();
				button.gameObject.SetActive(true);
				button.SetText(entry.Key);
				Action action = entry.Value;
				button.OnClick += b => ButtonClicked(action);
			}
		}
	}

	private void ButtonClicked(Action action)
	{
		if (CloseOnClick)
		{
			Close();
		}
		if (action != null)
		{
			action();
		}
	}

	private static void SetLabel(UILabel label, string text)
	{
		if (label)
		{
			label.text = text;
			label.gameObject.SetActive(!string.IsNullOrEmpty(text));
		}
	}
}
