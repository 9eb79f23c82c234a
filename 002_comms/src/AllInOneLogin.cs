/*
 * Builds the all-in-one login request for the user service from saved auth settings, SDK and
 * social IDs and device details, then hands it to the base command's send path. The constructor
 * does all the work, including dropping the saved cinta when the platform user ID has changed.
 * Execute only places the finished request into the outgoing BaseReq.
 */
using com.torvinex.rpc.userservice;
using com.torvinex.wolf.commands;
using JsonFx.Json;
using UnityEngine;

using com.torvinex.network;
using com.torvinex.network.proto;
using com.torvinex.wolf.config;
using System;

public class AllInOneLogin : UserServiceCommand
{
	/// <summary>
	/// Filled once in the constructor and reused by every Execute call on this command.
	/// </summary>
	private ReqAllInOneLogin reqAllInOneLogin;
	
	public AllInOneLogin(AuthSettings authSettings)
	{
		reqAllInOneLogin = new ReqAllInOneLogin();
		reqAllInOneLogin.cinta = authSettings.Cinta;
		reqAllInOneLogin.username = authSettings.Username;
		reqAllInOneLogin.googlePlayId = Yodo1SDKLauncher.Instance.getUserID();
		reqAllInOneLogin.gameCenterId = WolfSocial.GetGameCenterId();
		reqAllInOneLogin.OtherUserID = Yodo1SDKLauncher.Instance.getUserID();
		reqAllInOneLogin.channelID = Yodo1SDKLauncher.getChannelID();
		reqAllInOneLogin.facebookId = Yodo1SDKLauncher.Instance.getUserID();
		reqAllInOneLogin.loginBy = DeviceSettings.AuthLoginBy;
		
		Yodo1.Utils.DebugColorG ("GooglePlayid:  "+authSettings.GooglePlayId);
		
		// A stored ID that is empty or differs from the SDK's current user ID means a first or
		// different account, so the cinta is cleared in both the request and the settings and the
		// new ID is saved.
		if ((string.IsNullOrEmpty (authSettings.GooglePlayId) || !authSettings.GooglePlayId.Equals (reqAllInOneLogin.googlePlayId))) {
			Yodo1.Utils.DebugColorG ("GooglePlayid!==" + authSettings.GooglePlayId);
			reqAllInOneLogin.cinta = null;
			authSettings.Cinta = null;
			authSettings.GooglePlayId = reqAllInOneLogin.googlePlayId; 
			authSettings.Save ();
		}
		// The verification token is attached only when there is a user ID and the token itself is
		// non-empty.
		if(!string.IsNullOrEmpty(reqAllInOneLogin.googlePlayId)){
			
			string gameToken = WolfSocial.GetGooglePlayIdToken ();
			
			if (!string.IsNullOrEmpty (gameToken)) {
				reqAllInOneLogin.googleVerification = gameToken;
			}	
		}

		Yodo1.Utils.DebugColorG (reqAllInOneLogin.loginBy.ToString());
		// Each login method falls back to NEW when its identifier is empty. For example, CINTA
		// after the ID check above cleared the cinta becomes NEW. Any other value passes through
		// unchanged.
		switch(reqAllInOneLogin.loginBy)
		{
		case LoginBy.CINTA:
			if (string.IsNullOrEmpty(reqAllInOneLogin.cinta))
			{
				reqAllInOneLogin.loginBy = LoginBy.NEW;
			}
			break;
		case LoginBy.USERNAME:
			if (string.IsNullOrEmpty(reqAllInOneLogin.username))
			{
				reqAllInOneLogin.loginBy = LoginBy.NEW;
			}
			break;
		case LoginBy.GAMECENTER:
			if (string.IsNullOrEmpty(reqAllInOneLogin.gameCenterId))
			{
				reqAllInOneLogin.loginBy = LoginBy.NEW;
			}
			break;
		case LoginBy.GOOGLEPLAY:
			if (string.IsNullOrEmpty(reqAllInOneLogin.googlePlayId))
			{
				reqAllInOneLogin.loginBy = LoginBy.NEW;
			}
			break;
		case LoginBy.FACEBOOK:
			if (string.IsNullOrEmpty(reqAllInOneLogin.facebookId))
			{
				reqAllInOneLogin.loginBy = LoginBy.NEW;
			}
			break;
		};

		reqAllInOneLogin.deviceName = SystemInfo.operatingSystem;
		reqAllInOneLogin.deviceId = SystemInfo.deviceUniqueIdentifier;
		reqAllInOneLogin.deviceModel = WolfDevice.Model;
		reqAllInOneLogin.os = SystemInfo.operatingSystem;
		if (!string.IsNullOrEmpty(DeviceSettings.EarlyAccessCode))
		{
			reqAllInOneLogin.accessCode = DeviceSettings.EarlyAccessCode;
		}
		LogCollator.GetInstance().SetLogInInfo(reqAllInOneLogin);
	}
	
	protected override void Execute(BaseReq req)
	{
        Logger.InfoCh("comms", "Auth", reqAllInOneLogin.loginBy);

		req.type = com.torvinex.rpc.userservice.ReqRepType.allInOneLoginReq;
		req.reqAllInOneLogin = reqAllInOneLogin;
		// Only a non-empty username is added to the recent list, and this happens each time the
		// request is placed.
		if (!string.IsNullOrEmpty(reqAllInOneLogin.username))
		{
			DeviceSettings.AddRecentUsername(reqAllInOneLogin.username);
		}
	}
}
