namespace com.torvinex.apelink
{
	/// <summary>
	/// A parameter a command accepts, by name.
	/// </summary>
	public class ApeLinkCommandParameter
	{
		public string name;

		public string description;
	}
}
