/*
 * Holds one battle participant's display and gameplay data. The index, profile and faction come
 * from the constructor or SetProfile.
 */
using System;
using UnityEngine;

public class WorldPlayerInfo
{
	public int Index;

	public string Name = string.Empty;

	public Color Color;

	public PlayerProfile Profile;

	public string Clide;

	public Alliance Alliance;

	public PerksCollection Perks;

	public PlayerFaction Faction;

	public WorldPlayerInfo(int index, PlayerProfile profile, PlayerFaction faction = null)
	{
		this.Index = index;
		if (profile != null)
		{
			// The profile is applied first, so a faction passed here replaces the one copied from
			// the profile.
			this.SetProfile(profile);
		}
		if (faction != null)
		{
			this.Faction = faction;
		}
	}

	public void SetProfile(PlayerProfile profile)
	{
		this.Profile = profile;
		// An empty profile name keeps the current name, which starts as an empty string; the other
		// fields are copied as they are, nulls included.
		if (!string.IsNullOrEmpty(profile.Name))
		{
			this.Name = profile.Name;
		}
		this.Clide = profile.Clide;
		this.Alliance = profile.Alliance;
		this.Perks = profile.Perks;
		this.Faction = profile.Faction;
	}
}
