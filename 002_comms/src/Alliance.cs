using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

/// <summary>
/// An alliance as the client knows it: id and name, its info, its members (loaded on demand) and
/// its projects.
/// </summary>
public class Alliance
{
	public string Id { get; private set; }
	public string Name { get; private set; }
	public AllianceInfo Info { get; private set; }
	public AllianceMembers Members { get; private set; }
	public AllianceProjects Projects { get; private set; }

	/// <summary>
	/// The perks the alliance's completed projects give its members.
	/// </summary>
	public AlliancePerks Perks { get; private set; }

	private string faction;

	/// <summary>
	/// initialisesSync: the alliance comes whole from a transfer object (a sync or a snapshot), so
	/// its members count as not loaded until asked for.
	/// </summary>
	public Alliance(string id, string name, bool initialisesSync)
	{
		Id = id;
		Name = name;
		Info = new AllianceInfo();
		Members = new AllianceMembers(this);
		Projects = new AllianceProjects();
		Perks = new AlliancePerks();
	}

	public void PopulateFromTO(AllianceTO to)
	{
		if (!string.IsNullOrEmpty(to.name))
		{
			Name = to.name;
		}
		faction = to.faction;
		Info.PopulateFromTO(to);
	}

	public AllianceTO PopulateToTO()
	{
		AllianceTO to = new AllianceTO();
		to.id = Id;
		to.name = Name;
		to.faction = faction;
		to.honor = Members.GetTotalHonor();
		Info.PopulateToTO(to);
		return to;
	}

	/// <summary>
	/// The faction of the alliance; an alliance with none takes the faction of the player.
	/// </summary>
	public FactionConfig GetFactionConfig()
	{
		FactionConfig config = string.IsNullOrEmpty(faction) ? null : Config.Shared.GetFactionConfigById(faction);
		if (config == null && Session.HasProfile)
		{
			config = Session.Instance.Profile.GetFactionConfig();
		}
		return config;
	}

	/// <summary>
	/// The membership of the player of this session, when they are a member.
	/// </summary>
	public AllianceMember FindPlayerMembership()
	{
		return Session.HasProfile ? Members.Find(Session.Instance.Profile.Clide) : null;
	}
}
