///<summary>
/// Defines reusable text triggers for a UI animation
///</summary>
public static class UIAnimationTriggers
{
	///<summary>
	/// A UI element that should have some type of "Yayyy!" animation included
	///</summary>
	public const string FistPump="fistpump";
}
