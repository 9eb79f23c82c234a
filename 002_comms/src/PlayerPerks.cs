/// <summary>
/// The player's own perks, as a profile part.
/// </summary>
public class PlayerPerks : PerksCollection, IPlayerComponent
{
	public PlayerProfile Profile { get; private set; }

	public void SetParent(PlayerProfile profile)
	{
		Profile = profile;
	}

	public void PopulateToTO(com.torvinex.wolf.model.PlayerTO to)
	{
	}

	public void PopulateFromTO(com.torvinex.wolf.model.PlayerTO to)
	{
	}

	public void FinishedPopulatingFromTo()
	{
	}

	public void Dispose()
	{
		perkIds.Clear();
	}
}
