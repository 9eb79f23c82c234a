/*
 * Runs a combined login request over a given network and turns the reply into an AuthTicket that
 * the Authenticator keeps and passes to the shared AuthSettings. The constructor binds to the
 * AuthSettings singleton and sets the device login mode to hash. DoAuth clears the session's
 * profile conflicts, sends an AllInOneLogin built from those settings, then either fills the
 * ticket and reports OK or marks it NOT_AUTHORISED.
 */
using com.torvinex.rpc.userservice;
using com.torvinex.network;
using System;
using System.Linq;
using JsonFx.Json;

public class WolfServiceResult {
    public bool Finished;
    public bool Offline;
    public com.torvinex.wolf.commands.WolfServiceResp Response;
}

public class AuthTicket
{
    public AuthTicket() {}

	
	public AuthResponseStatus status
	{
		get;
		set;
	}
	
	public string Hash
	{
		get;
		set;
	}

	public string Clide
	{
		get;
		set;
	}

	public string Cinta 
	{
		get;
		set;
	}
	
	public long ExpiryTime
	{
		get;
		set;
	}

	/// <summary>
	/// Hash and ExpiryTime are left out of this text.
	/// </summary>
	public override string ToString ()
	{
		return string.Format ("status: {0}, Clide: {1}, Cinta: {2}", status, Clide, Cinta);
	}
}

public class Authenticator
{
	private AuthSettings settings;
    private AuthTicket authTicket;

	public Authenticator()
	{
		settings = AuthSettings.Instance;
		DeviceSettings.AuthLoginBy = LoginBy.LOGIN_BY_HASH;
	}

	public AuthSettings Settings
	{
		get
		{
			return settings;
		}
	}

	public AuthTicket AuthTicket
	{
		get
		{
			return authTicket;
		}
	}

    public void DoAuth(INetwork network, Action<AuthResponseStatus> callback)
    {
        // Cleared before sending, so conflicts from an earlier login do not stay while this
        // request is pending or after it fails; only a successful reply sets them again.
        Session.Instance.ProfileConflicts = null;
        
        AllInOneLogin req = new AllInOneLogin(settings);

        req.Send(network, null, response => 
            {
                // Each reply replaces the previous ticket, so after a failure the ticket holds
                // only the NOT_AUTHORISED status and no hash.
                authTicket = new AuthTicket();
                if (response.status == ReqRepStatus.SUCCESS)
                {
                    RespAllInOneLogin allInOne = response.respAllInOneLogin;
                    authTicket.status = AuthResponseStatus.OK;
                    authTicket.Hash = allInOne.authenticationTicket;
                    authTicket.ExpiryTime = allInOne.expiryTime;
                    authTicket.Cinta = allInOne.cinta;
                    authTicket.Clide = allInOne.clide;
                    Logger.InfoCh("comms", "Authenticated", authTicket, "conflicts", response.respAllInOneLogin.conflicts.Length);
                    settings.Update(authTicket);
                    // The callback runs before ProfileConflicts is set below, so code in the
                    // callback that reads Session.Instance.ProfileConflicts still sees null.
                    callback.Invoke(AuthResponseStatus.OK);
                    Session.Instance.ProfileConflicts = response.respAllInOneLogin.conflicts.ToList();
                    return;
                }

                if (response.errorCode == (int)ReqRepError.AUTH_CODE_REQUIRED)
                {
                    Logger.WarnCh("comms", "Access code required", response.status);
                    Analytics.TrackEvent("accesscode.fail");
                    // The stored early access code is dropped after an AUTH_CODE_REQUIRED error.
                    DeviceSettings.EarlyAccessCode = null;
                }
                else
                {
                    Logger.WarnCh("comms", "Authentication failed", response.status);
                }
                
                authTicket.status = AuthResponseStatus.NOT_AUTHORISED;
                callback.Invoke(AuthResponseStatus.NOT_AUTHORISED);
            });
    }
}
