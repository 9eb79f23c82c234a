/*
 * Two user-service commands that fill the shared BaseReq when executed: one builds a login request
 * keyed by username, the other a recover-login request that carries a recovery code.
 */
using com.torvinex.rpc.userservice;
using JsonFx.Json;

public class LoginUsername : UserServiceCommand
{
	string username;
	
	public LoginUsername(string username)
	{
        this.username = username;
	}
	
	protected override void Execute(BaseReq req)
	{
		req.type = ReqRepType.REQ_TYPE_LOGIN;
		req.reqLogin = new ReqLogin();
		req.reqLogin.key = username;
		req.reqLogin.type = LookupKeyType.USERNAME;
    }
}

public class RecoverLogin : UserServiceCommand
{
    /// <summary>
    /// Built once in the constructor and attached on every Execute, so repeated executions send the
    /// same object.
    /// </summary>
    ReqRecoverLogin reqRecoverLogin;

    public RecoverLogin(string recoverCode)
    {
        reqRecoverLogin = new ReqRecoverLogin();
        reqRecoverLogin.recoveryCode = recoverCode;
    }

    protected override void Execute(BaseReq req)
    {
        Logger.InfoCh("comms", "Auth", "RecoverLogin");
        req.type = ReqRepType.REQ_TYPE_RECOVER_LOGIN;
        req.reqRecoverLogin = reqRecoverLogin;
    }
}
