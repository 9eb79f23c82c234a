/*
 * Drives one sign-in row for the provider chosen by LoginType, showing either its login button or
 * its logout button. SetupLogin decides the signed-in state from whether the social layer returns
 * a non-empty id for Game Center, Google Play or Facebook, and it treats Apple ID as always signed
 * in. OnLogin starts that provider's in-game login and passes SetupLogin as the callback, so the
 * buttons refresh once the login completes. OnLogout signs out, or for Apple ID asks for
 * confirmation first, and then refreshes at once.
 */
using UnityEngine;


#region Account Settings Login Button

/// <summary>
/// Account settings login.
/// </summary>
public class AccountSettingsLogin : MonoBehaviour
{

    [SerializeField] public com.torvinex.rpc.userservice.LoginBy LoginType;

    [SerializeField] private ButtonSymbol LoginButton;
    [SerializeField] private ButtonSymbol LogoutButton;

    public void SetupLogin()
    {
        // Any LoginType not listed in the switch keeps false, so only the login button shows.
        bool isLoggedIn = false;

        switch (LoginType)
        {
            case com.torvinex.rpc.userservice.LoginBy.APPLE_GAMECENTER:
                isLoggedIn = !string.IsNullOrEmpty(WolfSocial.GetGameCenterId());
                break;
            case com.torvinex.rpc.userservice.LoginBy.GOOGLEPLAY:
                isLoggedIn = !string.IsNullOrEmpty(WolfSocial.GetGooglePlayId());
                break;
            case com.torvinex.rpc.userservice.LoginBy.FACEBOOKSDK:
                isLoggedIn = !string.IsNullOrEmpty(WolfSocial.GetFacebookId());
                break;
            case com.torvinex.rpc.userservice.LoginBy.APPLEID:
                isLoggedIn = true;
                break;
        }
        // Both buttons are optional, and a missing one is skipped.
        if (LoginButton)
        {
            LoginButton.gameObject.SetActive(!isLoggedIn);
        }
        if (LogoutButton)
        {
            LogoutButton.gameObject.SetActive(isLoggedIn);
        }
    }

    public void Start()
    {
        SetupLogin();
    }

    public void OnLogin()
    {
        // Apple ID has no case here, so OnLogin does nothing for that type.
        switch (LoginType)
        {
            case com.torvinex.rpc.userservice.LoginBy.APPLE_GAMECENTER:
                WolfSocial.InGameGameCenterLogin(SetupLogin);
                break;
            case com.torvinex.rpc.userservice.LoginBy.GOOGLEPLAY:
                WolfSocial.InGameGoogleLogin(SetupLogin);
                break;
            case com.torvinex.rpc.userservice.LoginBy.FACEBOOKSDK:
                WolfSocial.InGameFacebookLogin(SetupLogin);
                break;
                
        }

    }

    public void OnLogout()
    {
        switch (LoginType)
        {
            case com.torvinex.rpc.userservice.LoginBy.APPLE_GAMECENTER:
                WolfSocial.InGameGameCenterLogout();
                break;
            case com.torvinex.rpc.userservice.LoginBy.GOOGLEPLAY:
                WolfSocial.InGameGoogleLogout();
                break;
            case com.torvinex.rpc.userservice.LoginBy.FACEBOOKSDK:
                WolfSocial.InGameFacebookLogout();
                break;
            case com.torvinex.rpc.userservice.LoginBy.APPLEID:
                 AndroidLogout();
                break;
                
        }
        // For Apple ID this still shows the logout button, because that type always counts as
        // signed in.
        SetupLogin();
    }

    public void AndroidLogout()
    {
        // Declared before the actions so the No callback can close the dialog, which is assigned
        // only once BasicDialog.Show returns.
        BaseDialog dialog = null;
    
        string title = Lang.Tran("key-android-exitconfirm", "Do you really want to logout now?");
        var btnDict = new System.Collections.Generic.Dictionary<string, System.Action>();
        btnDict.Add(Lang.Tran("no", "No"), () =>
        {
            dialog.Close();
        });
        // Yes logs out through the SDK launcher; this action does not close the dialog itself.
        btnDict.Add(Lang.Tran("button-agree-yes", "Yes"), delegate()
        {
            Yodo1SDKLauncher.Logout();
        });

        dialog = BasicDialog.Show(title, btnDict);
    
    }
    
}/*end AccountSettingsLogin*/
#endregion
