///<summary>
/// Tags for spells
///</summary>
public static class SpellTags
{
	/// <summary>
	/// The spell is one where/which you would not want to deploy troops at the location of the action
	/// </summary>
	public const string IgnoreTroopDeploy	= "ignoreTroopDeploy";

	/// <summary>
	/// This spell delays the end of a deploy.
	/// </summary>
	public const string DelaysBattleEnd 	= "delaysEnd";

}
