///<summary>
/// Names for the realtime switches
///</summary>
public static class SwitchNames
{
	///<summary>
	/// Has someone finished the tutorial
	///</summary>
	public const string TutorialFinished=	"tutorialfinished";

	///<summary>
	/// Is someone in an alliance
	///</summary>
	public const string JoinedAlliance=		"alliancejoined";

	///<summary>
	/// Has someone finished choosing their faction
	///</summary>
	public const string FactionConfirmed=	"faction-confirmed";
}
