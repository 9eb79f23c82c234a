///<summary>
/// Reasons why you might want to modify the tick rate
///</summary>
public enum TickRateModifier
{
	///<summary>
	/// This factor requests a fast forward. Usually because the battle is very long
	///</summary>
	FastForward,

	///<summary>
	/// Representing a modifier in case the user does a tapping technique
	///</summary>
	Technique,

	///<summary>
	/// Representing a modifier for when the player deploy troop
	///</summary>
	Deploy,

	///<summary>
	/// Representing a modifier which triggers when the player deploys reinforcements
	///</summary>
	Reinforcements,

	///<summary>
	/// Representing a modifier which triggers in debug mode
	/// this is necessary to properly showing the debug stepping
	///</summary>
	Debug,
	
	///<summary>
	/// A modifier that increases in value for each technique tap
	///</summary>
	TechniqueTap,

	///<summary>
	/// A modifier used during combiner cutscene to make it faster
	///</summary>
	CombinerIntro
}
