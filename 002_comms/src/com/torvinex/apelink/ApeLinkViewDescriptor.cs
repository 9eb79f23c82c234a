namespace com.torvinex.apelink
{
	/// <summary>
	/// A view ApeLink offers: its id and the script that draws it.
	/// </summary>
	public class ApeLinkViewDescriptor
	{
		public string id;

		public string data;
	}
}
