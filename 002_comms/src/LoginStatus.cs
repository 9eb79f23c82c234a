/////////////////////////////////////////////////////////////////////////////////
///<summary>Status for when user is logged in</summary>
/////////////////////////////////////////////////////////////////////////////////
public enum LoginStatus
{
	///<summary>Not logged in or out</summary>
	Unknown,
	
	///<summary>Has logged in</summary>
	LoggedIn,

	///<summary>After loggedin or the session is invalid</summary>
	LoggedOut
}
