/// <summary>
/// AccountSettings
/// </summary>
using UnityEngine;
using System.Collections;


/// <summary>
/// Account settings.
/// </summary>
#region Account Settings
public class AccountSettings : MonoBehaviour
{
    /// <summary>
    /// One entry per sign-in provider row; Start walks these rows and sets the active state of each
    /// one.
    /// </summary>
    [SerializeField] private AccountSettingsLogin[] LoginRows;

    [SerializeField] private ButtonSymbol restorePurchasesBtn;
    [SerializeField] private GameObject restorePurchasesBtnHolder;
    [SerializeField] private GameObject RecoveryCode;
    [SerializeField] private GameObject AndroidCNLogout;
    [SerializeField] private SettingsDialog settingsDialog;
    
	[SerializeField] private GameObject cdKeyObj;

    public void Start()
    {
		//是否启动CDK
		cdKeyObj.SetActive(Config.Shared.GetYodo1ConfigById("CDKeyConfig").AllEnable);
        foreach (AccountSettingsLogin loginRow in this.LoginRows)
        {
            bool showRow = true;
            // The switch reads each provider's feature flag through Resolve(false); Game Center
            // rows take false directly.
            switch (loginRow.LoginType)
            {
                case com.torvinex.rpc.userservice.LoginBy.GOOGLEPLAY:
                    showRow = Config.Shared.feature.googlePlayLoginAndroid.Resolve(false);
                    break;
                case com.torvinex.rpc.userservice.LoginBy.FACEBOOKSDK:
                    showRow = Config.Shared.feature.facebookLoginAndroid.Resolve(false);
                    break;
                case com.torvinex.rpc.userservice.LoginBy.APPLE_GAMECENTER:
                    showRow = false;
                    break;
            }
            showRow = false;
            
            // The logout object is shown only when it exists, the SDK launcher reports a logged-in
            // user and the channel allows logout; otherwise it is hidden. This check repeats for
            // every login row and gives the same result each time.
            if (AndroidCNLogout && Yodo1SDKLauncher.isLogin() && ChannelManager.ShowLogout)
            {
                AndroidCNLogout.gameObject.SetActive(true);
            }
            else if (AndroidCNLogout)
            {
                AndroidCNLogout.gameObject.SetActive(false);
            }
            
            loginRow.gameObject.SetActive(showRow);
        }
        // 恢复码 提交number解绑及接收礼品功能   屏蔽
        if (RecoveryCode != null)
        {
            RecoveryCode.gameObject.SetActive(false);
        }
        // 恢复购买
        bool flagrestorePurchase = (UnityEngine.Application.platform == RuntimePlatform.IPhonePlayer) || UnityEngine.Application.isEditor;
        if (restorePurchasesBtn)
        {
            if (flagrestorePurchase)
            {
                restorePurchasesBtn.ResetOnClick(HandleRestorePurchasesClick);
            }
            else
            {
                restorePurchasesBtn.gameObject.SetActive(false);
            }
        }
        // The holder is hidden on every platform, whatever the flag above says.
        GameObjectUtils.SetActiveIfExists(restorePurchasesBtnHolder, false);
    }

    public void EnterRecoveryCode()
    {
        RecoveryCodeDialog.Show();
    }
	
	
	public void EnterCDKeyCode()
	{
		var asset = CDKeyDialog.Show(() =>
		{
			this.settingsDialog.Close();
			});
	}

    public void PrivacyClicked()
    {
        PrivacyPolicy.PrivacyPolicyButtonClicked();
    }

    /// <summary>
    /// A click only locks the button for three seconds through DisableRestoreBtnFor, and in the
    /// editor it also logs that restoring needs an iOS device.
    /// </summary>
    private void HandleRestorePurchasesClick(ButtonSymbol btn)
    {
        StartCoroutine(this.DisableRestoreBtnFor(3.0f));
        if (Application.isEditor)
        {
            Debug.Log("Only works in ios device...");
        }
    }
    /// <summary>
    /// Disables the button, waits waitTime seconds and enables it again. The second null check
    /// covers a button destroyed during the wait, and a button missing at the start makes this do
    /// nothing.
    /// </summary>
    private IEnumerator DisableRestoreBtnFor(float waitTime)
    {
        if (restorePurchasesBtn)
        {
            restorePurchasesBtn.Disable();
            yield return new WaitForSeconds(waitTime);
            if (restorePurchasesBtn)
            {
                restorePurchasesBtn.Enable();
            }
        }
    }
}
#endregion
