using UnityEngine;
using com.torvinex.wolf.model;

/// <summary>
/// A row of the alliance finder: the alliance's name, flag, honour and members; a click opens its
/// profile.
/// </summary>
public class AllianceRecommendedItem : MonoBehaviour
{
	public UILabel NameLabel;
	public UILabel HonorLabel;
	public UILabel MembersLabel;
	public EmblemSymbol Emblem;
	public ButtonSymbol Button;

	private Alliance alliance;

	void Awake()
	{
		if (Button)
		{
			Button.OnClick += b => AllianceProfileDialog.Show(alliance);
		}
	}

	public void Set(AllianceTO to)
	{
		alliance = Session.Instance.Alliances.PopulateFromTO(to);
		PopulateUtil.Populate(NameLabel, alliance.Name);
		PopulateUtil.Populate(HonorLabel, StringUtils.AddCommasToNumber(to.honor));
		PopulateUtil.Populate(MembersLabel, to.memberCount);
		if (Emblem)
		{
			Emblem.Setup(alliance);
		}
	}
}
