using System.Text;
using com.torvinex.rpc.userservice;
using com.torvinex.wolf.commands;

/// <summary>
/// Keeps what the last login and sync said, to go with bug reports and error logs.
/// </summary>
public class LogCollator
{
	private static LogCollator instance;

	private ReqAllInOneLogin login;

	private RespSync sync;

	public static LogCollator GetInstance()
	{
		if (instance == null)
		{
			instance = new LogCollator();
		}
		return instance;
	}

	public void SetLogInInfo(ReqAllInOneLogin request)
	{
		login = request;
	}

	public void SetSync(RespSync response)
	{
		sync = response;
	}

	/// <summary>
	/// The login and sync facts as text; with details, the full records too.
	/// </summary>
	public string GetCollatedLogs(bool details)
	{
		StringBuilder sb = new StringBuilder();
		if (login != null)
		{
			sb.Append("Login by: ").Append(login.loginBy).Append('\n');
			sb.Append("Username: ").Append(login.username).Append('\n');
			sb.Append("Device model: ").Append(login.deviceModel).Append('\n');
		}
		if (sync != null)
		{
			sb.Append("Sync server time: ").Append(sync.serverTime).Append('\n');
			if (sync.player != null && sync.player.profile != null)
			{
				sb.Append("Player: ").Append(sync.player.profile.name).Append('\n');
			}
		}
		if (details)
		{
			if (login != null)
			{
				sb.Append("Login: ").Append(raksha.RakshaJson.Serialize(login)).Append('\n');
			}
			if (sync != null && sync.player != null)
			{
				sb.Append("Synced player: ").Append(raksha.RakshaJson.Serialize(sync.player)).Append('\n');
			}
		}
		return sb.ToString();
	}
}
