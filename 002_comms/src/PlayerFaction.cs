/*
 * Holds the player's faction and its sound config. SetFaction also brings the avatar flag and the
 * troop list into line with the new faction. Loading from PlayerTO only resolves the faction id
 * through config, and for the session's own profile it also records the faction in the device
 * settings.
 */
using System.Linq;

using com.torvinex.wolf.config;
using com.torvinex.wolf.model;


public class PlayerFaction : PlayerComponent
{
	public FactionConfig Faction { get; private set; }
    public FactionSFXConfig SFXConfig { get; private set; }

	public override void SetParent(PlayerProfile profile)
    {
        base.SetParent(profile);
    }
	
	public bool HasFaction()
	{
		return (Faction != null);
	}

	public void SetFaction(FactionConfig faction)
	{
		Faction = faction;
		// Without a profile, only the faction is set; the flag and troop checks are skipped.
		if (Profile != null)
		{
			CheckAvatarFaction();

			Profile.Troops.PruneInvalidTroops();
			Profile.Troops.EnsureDefaultTroops();
		}
		if (Faction != null)
		{
			// Setting a null faction leaves SFXConfig at its previous value.
			SFXConfig = faction.sfxConfig;
		}
	}

	public override void PopulateToTO(PlayerTO to)
	{
		base.PopulateToTO(to);

		if (to.profile == null)
		{
			to.profile = new ProfileTO();
		}

		// An empty string stands for no faction, and PopulateFromTO reads it back as null.
		to.profile.faction = (Faction == null) ? string.Empty : Faction.id;
	}

	public override void PopulateFromTO(PlayerTO to)
	{
		base.PopulateFromTO(to);


		if (to != null && to.profile != null && !string.IsNullOrEmpty(to.profile.faction))
		{
			Faction = Config.Shared.GetFactionConfigById(to.profile.faction);
		}
		else
		{
			Faction = null;
		}

		if (Session.HasProfile && Profile == Session.Instance.Profile)
		{
			DeviceSettings.LastFaction = Faction;
		}

		if (Faction != null)
		{
			SFXConfig = Faction.sfxConfig;
		}
	}

	/// <summary>
	/// A flag whose avatar already belongs to the faction is kept. Otherwise a random flag for the
	/// faction is chosen: the session's own profile sends it through a queued command, and any
	/// other profile sets it directly on Info.
	/// </summary>
	void CheckAvatarFaction()
	{
		if (Profile != null && Profile.Info != null)
        {
            if (Profile.Info.Flag != null)
            {
                AvatarTemplate avatarFlagTemplate = Config.Shared.GetAvatarById(Profile.Info.Flag.avatar_id);
                if(avatarFlagTemplate != null && avatarFlagTemplate.faction != null && avatarFlagTemplate.faction == Faction)
                {
                    return;
                }
            }

            PersonalFlag newFlag = ConfigUtils.RandomPersonalFlagForFaction(Profile.Clide, Faction);
            if (Profile == Session.Instance.Profile)
            {
                comms.SetPersonalFlagCommand.CreateAndEnqueue(newFlag);
            }
            else
            {
                Profile.Info.SetPersonalFlag(newFlag);
            }            
        }
	}

	public void AssignRandom()
	{
		System.Collections.Generic.List<FactionConfig> factions = Config.Shared.factionConfigs.ToList();

		if (factions.Count > 0)
		{
			// Range(0, 1000000) yields 0 to 999999 because the integer maximum is exclusive, so
			// the modulo always gives a valid index. For example, with 3 factions a roll of 500001
			// gives index 0.
			int index = UnityEngine.Mathf.Abs(UnityEngine.Random.Range(0, 1000000)) % factions.Count();
			SetFaction(factions.ElementAt(index));
		}
	}
	
	public bool HasSFX()
	{
		return SFXConfig != null;
	}
}
