using System.Collections;

/// <summary>
/// A coroutine run on the world's ticks. Yielding an int waits that many ticks; anything else
/// waits one tick.
/// </summary>
public class TileTask
{
	public readonly TileEntity Entity;

	public readonly EntityComponent Parent;

	private readonly IEnumerator enumerator;

	private int ticksToWait;

	public TileTask(TileEntity entity, IEnumerator enumerator, EntityComponent source)
	{
		Entity = entity;
		this.enumerator = enumerator;
		Parent = source;
	}

	/// <summary>
	/// True once the coroutine has ended.
	/// </summary>
	public bool Tick()
	{
		if (ticksToWait > 0)
		{
			ticksToWait--;
			return false;
		}
		if (!enumerator.MoveNext())
		{
			return true;
		}
		if (enumerator.Current is int)
		{
			ticksToWait = (int)enumerator.Current - 1;
		}
		return false;
	}
}
