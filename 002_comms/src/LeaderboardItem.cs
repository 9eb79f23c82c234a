using System;
using UnityEngine;
using com.torvinex.wolf.config;

/// <summary>
/// A row of a leaderboard or member list: position, name, score and flag of a player (an alliance
/// member) or an alliance. A click on it goes to whoever set Clicked.
/// </summary>
public class LeaderboardItem : MonoBehaviour
{
	public UILabel PositionLabel;
	public UILabel NameLabel;
	public UILabel ScoreLabel;
	public UILabel RoleLabel;
	public EmblemSymbol Emblem;
	public ButtonSymbol Button;

	public event Action<LeaderboardItem> Clicked;

	public AllianceMember allianceMember { get; private set; }

	/// <summary>
	/// What the row shows: an Alliance, the AllianceMember, or a player's PlayerTO.
	/// </summary>
	public object Item { get; private set; }

	public int PositionIndex { get; private set; }

	private LeaderboardType type;

	void Awake()
	{
		if (Button)
		{
			Button.OnClick += b =>
			{
				if (Clicked != null)
				{
					Clicked(this);
				}
			};
		}
	}

	public void SetLeaderboardType(LeaderboardType type)
	{
		this.type = type;
	}

	public void Populate(AllianceMember member, int index)
	{
		allianceMember = member;
		Item = member;
		PositionIndex = index;
		PopulateUtil.Populate(PositionLabel, (index + 1).ToString());
		PopulateUtil.Populate(NameLabel, member.Name);
		PopulateUtil.Populate(ScoreLabel, StringUtils.AddCommasToNumber(member.Honor));
		PopulateUtil.Activate(RoleLabel, member.Role == null ? null : Lang.Tran("alliance-role-" + member.Role.id, member.Role.id));
		if (Emblem)
		{
			Emblem.Setup(member.Flag, member.Clide);
		}
	}

	public void Populate(int index, Alliance alliance, long score)
	{
		allianceMember = null;
		Item = alliance;
		PositionIndex = index;
		PopulateUtil.Populate(PositionLabel, (index + 1).ToString());
		PopulateUtil.Populate(NameLabel, alliance == null ? string.Empty : alliance.Name);
		PopulateUtil.Populate(ScoreLabel, StringUtils.AddCommasToNumber(score));
		PopulateUtil.Activate(RoleLabel, null);
		if (Emblem)
		{
			Emblem.Setup(alliance);
		}
	}

	/// <summary>
	/// A player's row: their name and flag, with their alliance's name where the row has a label
	/// for it.
	/// </summary>
	public void Populate(int index, com.torvinex.wolf.model.PlayerTO player, long score)
	{
		allianceMember = null;
		Item = player;
		PositionIndex = index;
		com.torvinex.wolf.model.ProfileTO profile = player == null ? null : player.profile;
		PopulateUtil.Populate(PositionLabel, (index + 1).ToString());
		PopulateUtil.Populate(NameLabel, profile == null ? string.Empty : profile.name);
		PopulateUtil.Populate(ScoreLabel, StringUtils.AddCommasToNumber(score));
		PopulateUtil.Activate(RoleLabel, player == null || player.alliance == null ? null : player.alliance.name);
		if (Emblem)
		{
			Emblem.Setup(profile == null ? null : profile.flag, profile == null ? null : profile.clide);
		}
	}
}
