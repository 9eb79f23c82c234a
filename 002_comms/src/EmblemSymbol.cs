using UnityEngine;
using com.torvinex.wolf.config;

/// <summary>
/// A flag: an alliance's (its background in the flag colour) or a player's (their avatar).
/// </summary>
public class EmblemSymbol : MonoBehaviour, Symbolic
{
	[SymbolInternal]
	public UISprite InternalBackground;

	[SymbolInternal]
	public UISprite InternalAvatar;

	public void Setup(Alliance alliance)
	{
		Setup(alliance == null ? null : alliance.Info.Flag);
		if (InternalBackground)
		{
			InternalBackground.color = AllianceUtils.GetBackgroundColour(alliance);
		}
	}

	public void Setup(AllianceFlag flag)
	{
		GameObjectUtils.SetActiveIfExists(InternalAvatar, false);
		if (InternalBackground)
		{
			InternalBackground.gameObject.SetActive(flag != null);
			if (flag != null && flag.background != null)
			{
				InternalBackground.color = StringUtils.GetColorFromHexString(flag.background.colour);
			}
		}
	}

	/// <summary>
	/// A player with no flag of their own gets the default avatar their clide picks.
	/// </summary>
	public void Setup(PersonalFlag flag, string clide = null)
	{
		GameObjectUtils.SetActiveIfExists(InternalBackground, false);
		if (flag == null && clide != null)
		{
			flag = ConfigUtils.RandomPersonalFlag(clide.GetHashCode());
		}
		if (InternalAvatar)
		{
			InternalAvatar.gameObject.SetActive(flag != null);
			if (flag != null)
			{
				InternalAvatar.spriteName = flag.avatar_id;
			}
		}
	}
}
