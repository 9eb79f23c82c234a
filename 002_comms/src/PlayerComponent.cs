/*
 * Base for the parts of a player profile. It holds the owning profile given to SetParent and
 * offers empty virtual hooks for writing to PlayerTO, reading from it, finishing a load and
 * disposing. User is null unless the profile is a UserProfile.
 */
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

public abstract class PlayerComponent : IPlayerComponent
{
	public PlayerProfile Profile { get; private set; }
	public UserProfile User
	{
		get { return Profile as UserProfile; }
	}

	public virtual void SetParent(PlayerProfile profile)
	{
		Profile = profile;
	}

	public ProfileExtraTO profileExtraTo
	{
		get { return Profile.profileExtraTo; }
	}

	public virtual void PopulateToTO(PlayerTO to)
	{
	}

	public virtual void PopulateFromTO(PlayerTO to)
	{
	}

	public virtual void FinishedPopulatingFromTo()
	{
	}

	public virtual void Dispose()
	{
	}
}
