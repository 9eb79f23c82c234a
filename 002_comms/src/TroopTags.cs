///<summary>
/// Tags associated with interactions with a specific troop
///</summary>
public static class TroopTags
{
	///<summary>
	/// Whether or not you can deploy anywhere outside of the pad zone
	///</summary>
	public const string DeployAnywhere	=	"deployAnywhere";

	///<summary>
	/// Whether or not this creature is a villager entity. This indicates whether or not you are using your villager troop 
	/// as charity.
	///</summary>
	public const string Villager	=	"villager";
}
