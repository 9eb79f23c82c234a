public enum ContestStateUpdatePeriod
{
	/// <summary>
	/// Load means the contest is updated according to its schedule rather than continuously.
	/// </summary>
	Load, 	// when it updates depends on what schedule the contest is in
	Live 	// Contest currently active
};
