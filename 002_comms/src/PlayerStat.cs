/// <summary>
/// A player stat, named by its id (as the stat templates and counters name it).
/// </summary>
public class PlayerStat
{
	public readonly string id;

	public PlayerStat(string id)
	{
		this.id = id;
	}
}
