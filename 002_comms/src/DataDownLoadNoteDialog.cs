using UnityEngine;

/// <summary>
/// A note before downloading content: the text (mobile data use, no connection) and a button to go
/// on, which lets the bundle download start; the access button opens the device's network
/// settings page.
/// </summary>
public class DataDownLoadNoteDialog : BaseDialog
{
	private const string PrefabId = "UI/DataDownLoadNoteDialog";
	private const string NetworkSettingsUrl = "app-settings:";

	public UILabel MessageLabel;
	public ButtonSymbol AccessButton;

	public static DataDownLoadNoteDialog Show(string message)
	{
		DataDownLoadNoteDialog dialog = RootUI.AddDialogPrefab<DataDownLoadNoteDialog>(ResourceLoader.Instance.Load<GameObject>(PrefabId));
		if (dialog)
		{
			PopulateUtil.Populate(dialog.MessageLabel, message);
			GameObjectUtils.SetActiveIfExists(dialog.AccessButton, false);
		}
		return dialog;
	}

	public void DisplayAccessButton()
	{
		if (AccessButton)
		{
			AccessButton.gameObject.SetActive(true);
			AccessButton.ResetOnClick(b => Application.OpenURL(NetworkSettingsUrl));
		}
	}

	public void ContinueClicked()
	{
		BundleLoadingTask.isWarningShow = true;
		Close();
	}

	void Update()
	{
		if (AccessButton && AccessButton.gameObject.activeSelf && Application.internetReachability != NetworkReachability.NotReachable)
		{
			Close();
		}
	}
}
