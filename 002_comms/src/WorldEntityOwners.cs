using System.Collections.Generic;

/// <summary>
/// The owners of a world's entities, one per player, at the player's index.
/// </summary>
public class WorldEntityOwners : TileWorldComponent
{
	public readonly List<EntityOwner> AllOwners = new List<EntityOwner>();

	public void AddOwner(EntityOwner owner)
	{
		AllOwners.Add(owner);
	}

	/// <summary>
	/// Null when no player has the index.
	/// </summary>
	public EntityOwner GetOwner(int index)
	{
		return AllOwners.Find(o => o.PlayerInfo != null && o.PlayerInfo.Index == index);
	}

	/// <summary>
	/// The owner playing as the signed-in user, if the user plays in this world.
	/// </summary>
	public EntityOwner UserOwner
	{
		get
		{
			WorldPlayerInfo user = Setup.UserPlayer;
			return user == null ? null : AllOwners.Find(o => o.PlayerInfo == user);
		}
	}

	/// <summary>
	/// Units fighting against the owner.
	/// </summary>
	public int GetEnemyEntitiesCount(EntityOwner owner)
	{
		int count = 0;
		foreach (EntityOwner other in AllOwners)
		{
			if (owner.IsEnemy(other))
			{
				count += other.TroopCount;
			}
		}
		return count;
	}
}
