using com.torvinex.wolf.config;

/// <summary>
/// Resources held by a building that an attacker can take.
/// </summary>
public class EntityResourceStorage : EntityComponent
{
	public readonly StoredResources Resources = new StoredResources();

	/// <summary>
	/// Moves that share of every held resource to the owner, rounded down; a share of 1 moves what
	/// is left.
	/// </summary>
	public void TransferResourcePercent(float percent, EntityOwner to)
	{
		foreach (Resource resource in Resources.GetList())
		{
			int amount = percent >= 1f ? resource.amount : (int)(resource.amount * percent);
			if (amount > 0)
			{
				Resources.Spend(resource.type, amount);
				if (to != null)
				{
					to.OnResourceGained(resource.type, amount);
				}
			}
		}
	}
}
