public enum ProgressState
{
	/// <summary>
	/// Only DoNotShow hides the bar; the other states all show it.
	/// </summary>
	DoNotShow, // The progress bar does not show under such state
	InProgress,
	Ready,
	Inactive,
}
