///<summary>
/// Tags for titans
///</summary>
public static class TitanTags
{
	///<summary>
	/// Tag for whether or not a titan should be hidden from the amoeba
	///</summary>
	public const string Hidden="hidden";
}
