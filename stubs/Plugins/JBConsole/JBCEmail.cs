// Stand-in for JBConsole's JBCEmail: holds where and under which subject the console would mail its log.
public class JBCEmail
{
	public string Address;
	public string Subject;
	public bool Inverted;

	public static JBCEmail RegisterToConsole(string address, string subject)
	{
		return new JBCEmail { Address = address, Subject = subject };
	}
}
