using com.torvinex.wolf.config;
using com.torvinex.wolf.liveconfig;
using UnityEngine;

/// <summary>
/// The home HUD's button for the points event on show: its name and icon, shown only while an
/// event is visible; it opens the event's team ranking.
/// </summary>
public class PointsEventCanvasButton : MonoBehaviour
{
	[SerializeField] private ButtonSymbol button;
	[SerializeField] private UILabel nameLabel;
	[SerializeField] private UISprite icon;

	private PointsEvent shown;

	void Awake()
	{
		if (button == null)
		{
			button = GetComponent<ButtonSymbol>();
		}
		if (button != null)
		{
			button.ResetOnClick(b => ShowEventDialog(shown));
		}
	}

	void OnEnable()
	{
		Refresh();
	}

	public void Refresh()
	{
		shown = Config.LiveHandle.GetCurrentVisiblePointsEvent();
		GameObjectUtils.SetActiveIfExists(button, shown != null);
		if (shown != null && shown.pointsVisual != null)
		{
			PopulateUtil.Populate(nameLabel, Lang.Tran(shown.pointsVisual.name));
			LiveConfigUtils.LoadIcon(shown.pointsVisual, icon, false);
		}
	}

	/// <summary>
	/// The event's team ranking by tier; nothing without an event.
	/// </summary>
	public static SingleLeaderboardDialog ShowEventDialog(PointsEvent pointsEvent)
	{
		if (pointsEvent == null)
		{
			return null;
		}
		SingleLeaderboardDialog dialog = SingleLeaderboardDialog.Show();
		if (dialog != null)
		{
			dialog.SetLeaderboard<PointsEventTierLeaderboardLoader>(LeaderboardType.AllianceTierThisPointsEvent);
			if (dialog.Dialog && pointsEvent.pointsVisual != null)
			{
				dialog.Dialog.Title = Lang.Tran(pointsEvent.pointsVisual.name);
			}
		}
		return dialog;
	}
}
