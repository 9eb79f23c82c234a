namespace AnimationOrTween
{
	// What to do when a panel is disabled.
	public enum EnableCondition
	{
		/// <summary>
		/// Chooses what a tween does when its target is disabled.
		/// </summary>
		DoNothing,
		EnableThenPlay,
		IgnoreDisabledState,
	}
}
