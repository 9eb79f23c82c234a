using UnityEngine;
using com.torvinex.rpc.userservice;

/// <summary>
/// Moves the game to another device's account: the player enters that account's recovery code;
/// when the server takes it, the app starts again on that account.
/// </summary>
public class RecoveryCodeDialog : BaseDialog
{
	private const string PrefabId = "UI/RecoveryCodeDialog";

	public UIInput CodeInput;
	public UILabel ErrorLabel;

	public static RecoveryCodeDialog Show()
	{
		return RootUI.AddDialogPrefab<RecoveryCodeDialog>(ResourceLoader.Instance.Load<GameObject>(PrefabId));
	}

	protected override void Start()
	{
		base.Start();
		PopulateUtil.Activate(ErrorLabel, null);
	}

	public void SubmitClicked()
	{
		string code = CodeInput ? CodeInput.value.Trim() : string.Empty;
		if (code.Length == 0)
		{
			PopulateUtil.Activate(ErrorLabel, Lang.Tran("recovery-code-empty", "Enter your recovery code"));
			return;
		}
		Session.Instance.StartCoroutine(new RecoverLogin(code).ExecuteTask(HandleResponse));
	}

	private void HandleResponse(BaseResp resp)
	{
		if (resp != null && resp.status == ReqRepStatus.SUCCESS)
		{
			Close();
			App.Instance.Restart(Transition.Show(TransitionType.Default));
		}
		else if (this)
		{
			PopulateUtil.Activate(ErrorLabel, Lang.Tran("recovery-code-invalid", "That recovery code is not valid"));
		}
	}
}
