// Stand-in for the Yodo1 SDK's user record: the role details the game reports to the SDK.
public class Yodo1U3dUser
{
	public enum SubmitType
	{
		createRole,
		enterServer,
	}

	public string NickName;
	public int Level;
	public int Partyid;
	public long RoleCTime;
	public string Partyname;
	public int Partyroleid;
	public string Partyrolename;
}
