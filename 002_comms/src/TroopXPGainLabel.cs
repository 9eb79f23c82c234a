using com.torvinex.wolf.model;
using UnityEngine;

/// <summary>
/// The experience a troop earned in a battle: "+N XP".
/// </summary>
public class TroopXPGainLabel : MonoBehaviour
{
	[SerializeField] private UILabel label;

	public void Setup(TroopExperienceEarnedTO earned)
	{
		if (label == null)
		{
			label = GetComponent<UILabel>();
		}
		PopulateUtil.Activate(label, earned == null ? null : Lang.Tran("xp-gained", "Amount", earned.xpEarned.ToString()));
	}
}
