/*
 * Handles platform sign-in at startup and from in-game settings. StartupTask takes its login
 * timeout from config, choosing the value by whether a cinta environment preference is set. If
 * Yodo1SDKLauncher reports no login, it shows the login button, auto-logs in if enabled, and waits
 * frame by frame while reporting progress. The Game Center helpers change the DeviceSettings
 * status and restart the app so the new sign-in state takes effect. The achievement helpers report
 * full progress to an ISocialPlatform, and several Google Play and Facebook entry points return
 * empty values or do nothing.
 */
using System.Collections;
using UnityEngine;
using System;
using com.torvinex.rpc.userservice;
using JsonFx.Json;

// Runs all the social nonsense we have to do at startup
public class WolfSocial {
	
	static bool wasFacebookInit = false, isFacebookIniting = false;
	static PromoCode.DeepLinking deepLinking = null;

    /// <summary>
    /// Returns null for dev logins, for an unauthenticated local user and when Game Center login is
    /// disabled; otherwise returns the platform user id.
    /// </summary>
    public static string GetGameCenterId() {
		var id = (DeviceSettings.DevLogin || !Social.localUser.authenticated || DeviceSettings.GameCenterStatus == DeviceSettings.SocialStatus.LoginDisabled) ? null :  Social.localUser.id;
		Logger.InfoCh("social", "GetGameCenterId " + (id ?? "NONE"));
		return id;
	}

    public static string GetGooglePlayId()
    {
	    return string.Empty;
    }

    public static string GetGooglePlayIdToken()
    {
	    return string.Empty;
    }

	public static string GetFacebookId() {
	    return string.Empty;
    }
	
	public static string GetUsername() {
        return null;
	}
	

	
	
	
	
	public static void FacebookInit() {
    }
	
	/// <summary>
	/// Startup coroutine; both listeners are optional.
	/// </summary>
	public static IEnumerator StartupTask(Action<string> taskListener = null, Action<float> progressListener=null) {
		Logger.InfoCh("social", "WolfSocial.StartupTask start");
		
		// Uses one of two config timeouts, chosen by HaveCinta.
		var loginTimeoutSeconds = !HaveCinta() ? Config.Shared.globals.gameCenterLoginTimeoutWithoutCintaSeconds : Config.Shared.globals.gameCenterLoginTimeoutWithCintaSeconds;
		var timeGiven = TimeSpan.FromSeconds(loginTimeoutSeconds);
		Logger.InfoCh("social", "StartupTask GooglePlayStatus=" + DeviceSettings.GooglePlayStatus);
		
		// Count how many methods we're going to use to login with
		int numMethods = 0;
		var tryPlayGames = DeviceSettings.AndroidCNStatus != DeviceSettings.SocialStatus.LoginDisabled;
		if (tryPlayGames) {
			numMethods++;
		}
		var tryFacebook = DeviceSettings.FacebookStatus == DeviceSettings.SocialStatus.LoginEnabled;
		if (tryFacebook) {
			numMethods++;
		}
		
		int methodNumber = 0;

		// Disables AndroidCNStatus after it has been counted. Whether to log in is then decided
		// only by Yodo1SDKLauncher.isLogin.
		DeviceSettings.AndroidCNStatus = DeviceSettings.SocialStatus.LoginDisabled;
		tryPlayGames = !Yodo1SDKLauncher.isLogin();
		if (tryPlayGames)
		{
            // Tencent builds pass a fixed extra argument to Login. Both branches show the login
            // button and auto-login only when isAutoLogin is set.
            if (Yodo1SDKLauncher.ifTencent())
            {
                Yodo1.Utils.DebugColorG("TXYYB");
                Transition.SetupLoginButton(true);
                if (Yodo1SDKLauncher.isAutoLogin)
                {
                    Yodo1SDKLauncher.Login(0, "3");
                }
            }
            else
            {
                Transition.SetupLoginButton(true);
                if (Yodo1SDKLauncher.isAutoLogin)
                {
                    Yodo1SDKLauncher.Login(0, null);
                }
            }

            DateTime startAt = DateTime.Now;
			DateTime timeoutAt = startAt + timeGiven;
			// Checks once per frame until the SDK reports a login.
			while(!Yodo1SDKLauncher.isLogin())
			{
				// Progress is (methodNumber + elapsed / timeGiven) / numMethods. For example, 5 s
				// into a 20 s timeout with two methods gives (0 + 0.25) / 2 = 0.125.
				if(progressListener != null)
					progressListener((float)(methodNumber+(DateTime.Now-startAt).TotalSeconds/timeGiven.TotalSeconds)/numMethods);
				yield return null;
			}
			if(!Yodo1SDKLauncher.isLogin()) {
				Logger.WarnCh("social", "login timed out");
			} else {
				// Hides the login button once the SDK reports a login.
				Transition.SetupLoginButton(false);
			}
		}
		
		Logger.InfoCh("social", "StartupTask end");
		yield break;
	}

	/// <summary>
	/// True when the cinta environment preference is non-empty.
	/// </summary>
	static bool HaveCinta() {
		return !string.IsNullOrEmpty(EnvironmentPrefs.GetString("cinta", string.Empty));
	}
	
	public static void InGameGoogleLogin(Action onDone = null) {
	}
	
	public static void InGameGoogleLogout() {
	}
	
	/// <summary>
	/// If already authenticated with an id, it sets Game Center to enabled, restarts only if it was
	/// not enabled already, then calls onDone. Otherwise it authenticates behind a transition. On
	/// success it restarts with that transition; on failure it releases the transition and resets
	/// the status to Unknown. onDone runs in both cases.
	/// </summary>
	public static void InGameGameCenterLogin(Action onDone = null) {
		Logger.InfoCh("social", "WolfSocial.InGameGameCenterLogin already authenticated=" + Social.localUser.authenticated);
		if(Social.localUser.authenticated && !string.IsNullOrEmpty(GetGameCenterId())) {
			if (DeviceSettings.GameCenterStatus != DeviceSettings.SocialStatus.LoginEnabled) {
				DeviceSettings.GameCenterStatus = DeviceSettings.SocialStatus.LoginEnabled;
				App.Instance.RestartWithTransition();
			}
			if (onDone != null) {
				onDone(); 
			}
		} else {
			var transition = Transition.Show(TransitionType.Default);
			Social.localUser.Authenticate(delegate(bool authenticated) {
			    Logger.InfoCh("social", "Social.localUser.Authenticate -> " + authenticated);
				if (authenticated) {
					DeviceSettings.GameCenterStatus = DeviceSettings.SocialStatus.LoginEnabled;
					App.Instance.Restart(transition);
				} else {
					transition.Release();
					DeviceSettings.GameCenterStatus = DeviceSettings.SocialStatus.Unknown;
				}
				if (onDone != null) {
					onDone(); 
				} 
			});
		}
	}
	
	/// <summary>
	/// Disables Game Center and falls back to anonymous auth if Game Center was the login method.
	/// Restarts only when a user was authenticated.
	/// </summary>
	public static void InGameGameCenterLogout() {
		Logger.InfoCh("social", "WolfSocial.InGameGameCenterLogout already authenticated=" + Social.localUser.authenticated);
		DeviceSettings.GameCenterStatus = DeviceSettings.SocialStatus.LoginDisabled;
		if (DeviceSettings.AuthLoginBy == LoginBy.GAMECENTER) {
			DeviceSettings.AuthLoginBy = LoginBy.ANONYMOUS;
		}
		if (Social.localUser.authenticated) {
			App.Instance.RestartWithTransition();
		} 
	}
	
	
	
	public static void InGameFacebookLogin(Action onDone = null) {
	}
	
	/// <summary>
	/// Only updates the stored Facebook status.
	/// </summary>
	public static void InGameFacebookLogout() {
		DeviceSettings.FacebookStatus = DeviceSettings.SocialStatus.LoginDisabled;
	}
	
	

	
	
	
	
	
	/// <summary>
	/// Returns at once without awarding anything.
	/// </summary>
	public static void AwardAchievement(QuestTemplate template) {
        return;
	}
	
	
	/// <summary>
	/// Loads the platform's achievement descriptions and reports 100 percent only if one has the
	/// given id, logging a warning otherwise. Needs an authenticated user and a non-empty id.
	/// </summary>
	static void AwardSocialAchievement(UnityEngine.SocialPlatforms.ISocialPlatform api, string apiAchievementId, string templateId) {
		Logger.InfoCh("social", string.Concat("Achievement ", apiAchievementId, " ", templateId,
		                                      " preparing to award, authenticated: ", api.localUser.authenticated,
		                                      " API: ", api));
		if(api.localUser.authenticated && !string.IsNullOrEmpty(apiAchievementId)) {
			api.LoadAchievementDescriptions(achievements => {
			    Logger.InfoCh("social", "Achievement description count: " + achievements.Length);
            
				foreach(var achieve in achievements) {
					Logger.InfoCh("social", "Comparing with achievement: " + achieve.id);
					if(achieve.id == apiAchievementId) {
						Logger.InfoCh("social", "Achievement " + apiAchievementId + " " + templateId + " awarding");
						api.ReportProgress(apiAchievementId, 100.0, inc => Logger.InfoCh("social", string.Concat("Achievement ", apiAchievementId, " ", templateId, " incremented: ", inc)));
						return;
					}
				}
				Logger.WarnCh("social", "Achievement " + templateId + " " + apiAchievementId + " not found");
			});
		}
	}
	
	/// <summary>
	/// Same preconditions as AwardSocialAchievement, but reports 100 percent without checking the
	/// id against the loaded descriptions.
	/// </summary>
	static void AwardSocialAchievementBlindly(UnityEngine.SocialPlatforms.ISocialPlatform api, string apiAchievementId, string templateId) {
		if(api.localUser.authenticated && !string.IsNullOrEmpty(apiAchievementId)) {
			Logger.InfoCh("social", "Achievement " + apiAchievementId + " " + templateId + " awarding");
			api.ReportProgress(apiAchievementId, 100.0, inc => Logger.InfoCh("social", string.Concat("Achievement ", apiAchievementId, " ", templateId, " incremented: ", inc)));
		}

	}
	
	public static void ShowAchievementsUI() {
		Logger.InfoCh("UI", "Show achievement UI");
    }

    /// <summary>
    /// Initialises deep linking with a new promo code set, only when deepLinking is non-null.
    /// </summary>
    public static void DeepLinkingCheck()
    {
        if (deepLinking != null)
            deepLinking.Init(new PromoCode.PromoCodes());
    }
}
