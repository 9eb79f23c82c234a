/*
 * SubmitClicked trims the typed code, ignores an empty one, and sends it for redemption with
 * HandleResult as the callback. A result of Ok closes the dialog and calls onRedeemed. Any other
 * result is shown in ResultLabel, using a language key built from the result's name.
 */
using System;
using UnityEngine;
using com.torvinex.wolf.commands;

/// <summary>
/// Redeems a gift code: the rewards it gives come from the server; a code taken tells the caller.
/// </summary>
public class CDKeyDialog : BaseDialog
{
	private const string PrefabId = "UI/CDKeyDialog";

	public UIInput CodeInput;
	public UILabel ResultLabel;

	private Action onRedeemed;

	public static CDKeyDialog Show(Action onRedeemed)
	{
		CDKeyDialog dialog = RootUI.AddDialogPrefab<CDKeyDialog>(ResourceLoader.Instance.Load<GameObject>(PrefabId));
		if (dialog)
		{
			dialog.onRedeemed = onRedeemed;
		}
		return dialog;
	}

	protected override void Start()
	{
		base.Start();
		PopulateUtil.Activate(ResultLabel, null);
	}

	public void SubmitClicked()
	{
		string code = CodeInput ? CodeInput.value.Trim() : string.Empty;
		if (code.Length == 0)
		{
			return;
		}
		new PromoCode.PromoCodes().Redeem(code, HandleResult);
	}

	private void HandleResult(RespRedeemPromoCode.RedeemPromoCodeResult result)
	{
		// The reply can arrive after the dialog was destroyed; in that case nothing is done.
		if (!this)
		{
			return;
		}
		if (result == RespRedeemPromoCode.RedeemPromoCodeResult.Ok)
		{
			Close();
			if (onRedeemed != null)
			{
				onRedeemed();
			}
		}
		else
		{
			// The key is "cdkey-" plus the result's enum name in lower case, and a general text is
			// the fallback.
			PopulateUtil.Activate(ResultLabel, Lang.Tran("cdkey-" + result.ToString().ToLower(), "That code cannot be used"));
		}
	}
}
