using UnityEngine;
using com.torvinex.wolf.config;

/// <summary>
/// A troop's experience on the post-battle screen: its portrait, the level it works towards, the
/// bar of what it had before and what it has now.
/// </summary>
public class XPPanel : MonoBehaviour
{
	public PortraitPanelSymbol Portrait;
	public UILabel NextLevelLabel;
	public UILabel XPLabel;
	public UISprite BaseBar;
	public UISprite NewBar;

	public void SetTroopTemplate(TroopTemplate troop)
	{
		if (Portrait)
		{
			Portrait.SetTemplate(troop);
		}
	}

	public void SetNextLevel(int level)
	{
		PopulateUtil.Populate(NextLevelLabel, Lang.Tran("troop-next-level", "level", level.ToString(), "Level [level]"));
	}

	/// <summary>
	/// The fill the troop had before the battle (0 to 1).
	/// </summary>
	public void SetBaseXP(float fraction)
	{
		if (BaseBar)
		{
			BaseBar.fillAmount = Mathf.Clamp01(fraction);
		}
	}

	public void SetNewXP(int current, int required, int target)
	{
		if (NewBar)
		{
			NewBar.fillAmount = required > 0 ? Mathf.Clamp01(target / (float)required) : 1f;
		}
		PopulateUtil.Populate(XPLabel, StringUtils.AddCommasToNumber(target) + "/" + StringUtils.AddCommasToNumber(required));
	}
}
