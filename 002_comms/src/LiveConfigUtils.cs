using com.torvinex.wolf.config;
using com.torvinex.wolf.liveconfig;

/// <summary>
/// Helpers over the live config's points events: whether one ranks teams, whether its totaliser is
/// full, its points icon, the text of a rank range.
/// </summary>
public static class LiveConfigUtils
{
	public static bool HasLeaderboard(PointsEvent pointsEvent)
	{
		return pointsEvent != null && pointsEvent.leaderboard != null && pointsEvent.leaderboard.tiers.Length > 0;
	}

	/// <summary>
	/// True when the points reach the totaliser's last reward.
	/// </summary>
	public static bool IsTotaliserMaxedWithPoints(PointsEvent pointsEvent, int points)
	{
		if (pointsEvent == null || pointsEvent.totaliserRewards.Length == 0)
		{
			return false;
		}
		return points >= pointsEvent.totaliserRewards[pointsEvent.totaliserRewards.Length - 1].eventPointsRequired;
	}

	/// <summary>
	/// Shows the visual's icon in the sprite (its sprite name); without one the sprite is hidden
	/// when hideIfMissing.
	/// </summary>
	public static void LoadIcon(ResourceVisual visual, UISprite sprite, bool hideIfMissing)
	{
		if (!sprite)
		{
			return;
		}
		bool hasIcon = visual != null && visual.iconImage != null && !string.IsNullOrEmpty(visual.iconImage.sprite);
		if (hasIcon)
		{
			sprite.spriteName = visual.iconImage.sprite;
		}
		if (hideIfMissing)
		{
			sprite.gameObject.SetActive(hasIcon);
		}
	}

	/// <summary>
	/// "3" for a range of one rank, "4-10" for more.
	/// </summary>
	public static string GetTranslation(IntRange ranks)
	{
		if (ranks == null)
		{
			return string.Empty;
		}
		return ranks.min == ranks.max ? ranks.min.ToString() : ranks.min + "-" + ranks.max;
	}
}
