using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

/// <summary>
/// One member of an alliance. Changed fires when its role or details change and when it is removed
/// from the alliance.
/// </summary>
public class AllianceMember
{
	public AllianceMembers Members { get; private set; }
	public string Clide { get; private set; }
	public string Name { get; private set; }
	public int Honor { get; private set; }
	public PersonalFlag Flag { get; private set; }
	public AllianceRole Role { get; set; }
	public bool WasRemoved { get; private set; }

	/// <summary>
	/// Server time (ms) the member was last seen online; 0 when not known.
	/// </summary>
	public long LastOnlineTime { get; internal set; }

	private readonly Dictionary<string, int> timeStats = new Dictionary<string, int>();

	public event Action<AllianceMember> Changed;

	public AllianceMember(AllianceMembers members, string clide)
	{
		Members = members;
		Clide = clide;
	}

	public Alliance Alliance
	{
		get { return Members.Alliance; }
	}

	/// <summary>
	/// Whether role names take their female form for this member, as their avatar says.
	/// </summary>
	public bool IsFemale
	{
		get { return ConfigUtils.IsFemale(Flag, Clide); }
	}

	internal void PopulateFromTO(AllianceMemberTO to)
	{
		Name = to.name;
		Honor = to.honor;
		Flag = to.flag;
		Role = AllianceUtils.GetRole(to.role);
	}

	internal void PopulateFromProfile(PlayerProfile profile, AllianceRole role)
	{
		Name = profile.Name;
		Honor = profile.Resources.Get(ResourceType.HONOR);
		Flag = profile.Info.Flag;
		Role = role;
	}

	/// <summary>
	/// Adds to a running count the member keeps for this session (loyalty earned...).
	/// </summary>
	public void IncrementTimeStat(string stat, int amount)
	{
		int value;
		timeStats.TryGetValue(stat, out value);
		timeStats[stat] = value + amount;
	}

	internal void MarkRemoved()
	{
		WasRemoved = true;
		OnChanged();
	}

	public void OnChanged()
	{
		if (Changed != null)
		{
			Changed(this);
		}
	}
}
