/// <summary>
/// Defines which menu is currently open
/// </summary>
public enum ConsoleMenu
{
	/// <summary>
	/// Hide means no console menu is open.
	/// </summary>
	Channels, Levels, Search, Menu, Hide
}
