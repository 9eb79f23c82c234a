using UnityEngine;

/// <summary>
/// Tells the player the battle they left goes on where it stopped.
/// </summary>
public class ResumeBattleDialog : BaseDialog
{
	private const string PrefabId = "UI/ResumeBattleDialog";

	public static BaseDialog Show()
	{
		BaseDialog dialog = RootUI.AddDialogPrefab<ResumeBattleDialog>(ResourceLoader.Instance.Load<GameObject>(PrefabId));
		return dialog ? dialog : BasicDialog.Show(Lang.Tran("battle-resume", "Your battle continues where you left it."));
	}
}
