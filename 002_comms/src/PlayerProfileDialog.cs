using UnityEngine;
using com.torvinex.wolf.config;

/// <summary>
/// Another player's profile: name, level, flag, alliance and honour.
/// </summary>
public class PlayerProfileDialog : BaseDialog
{
	private const string PrefabId = "UI/PlayerProfileDialog";

	public UILabel NameLabel;
	public UILabel LevelLabel;
	public UILabel AllianceLabel;
	public UILabel HonorLabel;
	public EmblemSymbol Emblem;

	private PlayerProfile profile;

	public static PlayerProfileDialog Show(PlayerProfile profile)
	{
		PlayerProfileDialog dialog = RootUI.AddDialogPrefab<PlayerProfileDialog>(ResourceLoader.Instance.Load<GameObject>(PrefabId));
		if (dialog)
		{
			dialog.profile = profile;
		}
		return dialog;
	}

	/// <summary>
	/// The profile of a player known by their record only (a leaderboard row, a chat line).
	/// </summary>
	public static PlayerProfileDialog Show(com.torvinex.wolf.model.PlayerTO player)
	{
		PlayerProfile other = new PlayerProfile();
		other.PopulateFromTO(player, false, true);
		return Show(other);
	}

	protected override void Start()
	{
		base.Start();
		if (Dialog)
		{
			Dialog.Title = profile.Name;
		}
		PopulateUtil.Populate(NameLabel, profile.Name);
		PopulateUtil.Populate(LevelLabel, profile.Info.GetLevel());
		PopulateUtil.Activate(AllianceLabel, profile.Alliance == null ? null : profile.Alliance.Name);
		PopulateUtil.Populate(HonorLabel, StringUtils.AddCommasToNumber(profile.Resources.Get(ResourceType.HONOR)));
		if (Emblem)
		{
			Emblem.Setup(profile.Info.Flag, profile.Clide);
		}
	}
}
