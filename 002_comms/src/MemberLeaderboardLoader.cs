using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using UnityEngine;

/// <summary>
/// The members of an alliance by honour: the list given, or else the player's alliance's members
/// as the server has them. With a role set, only members not holding it are listed (candidates
/// for it). Tapping a row goes to OnItemClicked.
/// </summary>
public class MemberLeaderboardLoader : LeaderboardLoader<AllianceMember>
{
	public List<AllianceMember> Members;
	public Action<LeaderboardItem> OnItemClicked;

	public AllianceRole Role { get; private set; }

	public void SetAllianceRole(AllianceRole role)
	{
		Role = role;
		Clear();
	}

	protected override void SendNextRequest(int offset)
	{
		// All members come in one page.
		if (offset > 0)
		{
			RecieveNextRequest(new List<AllianceMember>());
			return;
		}
		if (Members != null)
		{
			RecieveNextRequest(Candidates(Members));
			return;
		}
		Alliance alliance = Session.HasProfile ? Session.Instance.Profile.Alliance : null;
		if (alliance == null)
		{
			OnOffline();
			return;
		}
		alliance.Members.Load(() =>
		{
			if (this)
			{
				RecieveNextRequest(Candidates(alliance.Members.AllMembers));
			}
		}, OnOffline);
	}

	private List<AllianceMember> Candidates(List<AllianceMember> members)
	{
		List<AllianceMember> candidates = members.FindAll(m => m != null && (Role == null || m.Role == null || m.Role.id != Role.id));
		candidates.Sort((a, b) => b.Honor.CompareTo(a.Honor));
		return candidates;
	}

	protected override int GetNextOffsetFor(List<AllianceMember> list)
	{
		// Short of a full page whatever its size, so no page follows.
		return 0;
	}

	protected override GameObject PopulateTableCell(SAPooledUITable table, AllianceMember member, int cellIndex)
	{
		LeaderboardItem row = table.GetPooledInstance(Prefab);
		row.SetLeaderboardType(Type);
		row.Populate(member, cellIndex);
		row.Clicked -= OnRowClicked;
		row.Clicked += OnRowClicked;
		OnPopulatedCellIndex(cellIndex);
		return row.gameObject;
	}

	private void OnRowClicked(LeaderboardItem row)
	{
		if (OnItemClicked != null)
		{
			OnItemClicked(row);
		}
	}
}
