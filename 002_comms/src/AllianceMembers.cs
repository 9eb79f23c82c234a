using System;
using System.Collections.Generic;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using comms;

/// <summary>
/// The members of an alliance, loaded from the server on demand; the player's own membership is
/// added when their profile loads or they join.
/// </summary>
public class AllianceMembers
{
	/// <summary>
	/// Online status older than this (ms) is asked for again.
	/// </summary>
	private const long OnlineStatusMaxAge = 60000;

	public Alliance Alliance { get; private set; }
	public List<AllianceMember> AllMembers { get; private set; }
	public bool Loaded { get; private set; }

	private DateTime loadTime;
	private long onlineStatusTime = -1;

	public AllianceMembers(Alliance alliance)
	{
		Alliance = alliance;
		AllMembers = new List<AllianceMember>();
	}

	public int Count
	{
		get { return AllMembers.Count; }
	}

	/// <summary>
	/// Asks the server for the members, unless they were loaded less than maxAge seconds ago (a
	/// negative maxAge always asks). onLoaded runs once they are in, onOffline when the request
	/// could not be made.
	/// </summary>
	public void Load(Action onLoaded, Action onOffline = null, int maxAge = -1)
	{
		if (Loaded && maxAge >= 0 && (DateTime.UtcNow - loadTime).TotalSeconds < maxAge)
		{
			if (onLoaded != null)
			{
				onLoaded();
			}
			return;
		}
		GetAllianceMembersCommand.Request(Alliance, resp =>
		{
			if (onLoaded != null)
			{
				onLoaded();
			}
		}, onOffline);
	}

	public void PopulateFromTO(AllianceMemberTO[] members)
	{
		List<AllianceMember> previous = AllMembers;
		AllMembers = new List<AllianceMember>();
		if (members != null)
		{
			foreach (AllianceMemberTO to in members)
			{
				AllianceMember member = previous.Find(m => m.Clide == to.clide) ?? new AllianceMember(this, to.clide);
				member.PopulateFromTO(to);
				AllMembers.Add(member);
			}
		}
		foreach (AllianceMember member in previous)
		{
			if (!AllMembers.Contains(member))
			{
				member.MarkRemoved();
			}
		}
		Alliance.Info.MemberCount = AllMembers.Count;
		Loaded = true;
		loadTime = DateTime.UtcNow;
	}

	public void LoadOnlineStatus(Action onLoaded, Action onOffline = null)
	{
		GetOnlineStatusCommand.Request(Alliance, resp =>
		{
			if (onLoaded != null)
			{
				onLoaded();
			}
		}, onOffline);
	}

	public void PopulateOnlineStatus(PlayerOnlineTO[] statuses)
	{
		if (statuses != null)
		{
			foreach (PlayerOnlineTO status in statuses)
			{
				AllianceMember member = Find(status.clide);
				if (member != null)
				{
					member.LastOnlineTime = status.timestamp;
				}
			}
		}
		onlineStatusTime = ServerTime.Instance.GetCurrentTimeLong();
	}

	public bool HasRecentOnlineStatus()
	{
		return onlineStatusTime >= 0 && ServerTime.Instance.GetCurrentTimeLong() - onlineStatusTime < OnlineStatusMaxAge;
	}

	/// <summary>
	/// Makes the profile a member with the role (or gives its membership the role) and sets it as
	/// the profile's membership.
	/// </summary>
	public AllianceMember Add(PlayerProfile profile, AllianceRole role)
	{
		AllianceMember member = Find(profile.Clide);
		if (member == null)
		{
			member = new AllianceMember(this, profile.Clide);
			AllMembers.Add(member);
		}
		member.PopulateFromProfile(profile, role);
		profile.AllianceMembership = member;
		member.OnChanged();
		return member;
	}

	public void Remove(AllianceMember member)
	{
		if (AllMembers.Remove(member))
		{
			member.MarkRemoved();
		}
	}

	/// <summary>
	/// Applies a membership change the server announced: a member that left or was kicked goes,
	/// one that joined comes in or changed role gets its new role.
	/// </summary>
	public void Update(AllianceMembershipRequestTO membership)
	{
		AllianceMember member = Find(membership.clide);
		switch (membership.status)
		{
		case AllianceMembershipRequestTO.AllianceMembershipStatus.APPROVED:
		case AllianceMembershipRequestTO.AllianceMembershipStatus.JOINED:
		case AllianceMembershipRequestTO.AllianceMembershipStatus.ROLE_CHANGE:
			if (member == null)
			{
				member = new AllianceMember(this, membership.clide);
				AllMembers.Add(member);
			}
			member.PopulateFromTO(new AllianceMemberTO { clide = membership.clide, name = membership.playerName, role = membership.role, honor = member.Honor, flag = member.Flag });
			member.OnChanged();
			break;
		case AllianceMembershipRequestTO.AllianceMembershipStatus.KICKED:
		case AllianceMembershipRequestTO.AllianceMembershipStatus.LEAVE:
			if (member != null)
			{
				Remove(member);
			}
			break;
		}
	}

	public AllianceMember Find(string clide)
	{
		return AllMembers.Find(m => m.Clide == clide);
	}

	public List<AllianceMember> FindByRole(AllianceRole role)
	{
		return AllMembers.FindAll(m => m.Role == role);
	}

	public int GetMaxRoleCount(AllianceRole role)
	{
		return role == null ? 0 : (int)role.maxLimit;
	}

	/// <summary>
	/// The places of every role added up.
	/// </summary>
	public int GetMaxMemberCount()
	{
		int count = 0;
		foreach (AllianceRole role in Config.Shared.allianceRoleConfigs)
		{
			count += (int)role.maxLimit;
		}
		return count;
	}

	public int GetTotalHonor()
	{
		int honor = 0;
		foreach (AllianceMember member in AllMembers)
		{
			honor += member.Honor;
		}
		return honor;
	}
}
