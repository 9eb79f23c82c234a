using raksha;

/// <summary>
/// A string key and value of the game's config (an attachment's animation alias pattern and the
/// animation it stands for).
/// </summary>
public class KeyValuePair : StringKeyStringValuePair
{
	public KeyValuePair()
	{
	}
}
