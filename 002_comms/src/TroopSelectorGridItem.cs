/*
 * Shows one selectable troop cell and reports clicks to whatever handler the latest Setup
 * supplied.
 */
using System;
using UnityEngine;
using com.torvinex.wolf.config;

/// <summary>
/// A troop cell: portrait, name and technique level of a troop; a click goes to the handler given
/// to Setup.
/// </summary>
public class TroopSelectorGridItem : MonoBehaviour
{
	public PortraitPanelSymbol Portrait;
	public UILabel NameLabel;
	public UILabel LevelLabel;
	public GameObject SelectedMarker;
	public ButtonSymbol Button;

	public TroopTemplate Troop { get; private set; }

	private Action<TroopSelectorGridItem> onClick;

	void Awake()
	{
		if (Button)
		{
			// Subscribed once. The handler is read at click time, so later Setup calls swap it
			// without adding listeners, and a click before Setup does nothing.
			Button.OnClick += b =>
			{
				if (onClick != null)
				{
					onClick(this);
				}
			};
		}
	}

	public void Setup(TroopTemplate troop, Action<TroopSelectorGridItem> onClick, TroopSelectorGridItemParameters parameters)
	{
		Troop = troop;
		this.onClick = onClick;
		if (Portrait)
		{
			Portrait.SetTemplate(troop, parameters.Unavailable);
		}
		PopulateUtil.Populate(NameLabel, troop == null ? string.Empty : Lang.Tran(EntityTemplateCommonUtils.GetName(troop)));
		// Empty when there is no troop or no profile; otherwise the technique level from the
		// profile.
		PopulateUtil.Populate(LevelLabel, troop == null || !Session.HasProfile ? string.Empty : Session.Instance.Profile.Troops.GetTechniqueLevelForTemplate(troop).ToString());
		GameObjectUtils.SetActiveIfExists(SelectedMarker, parameters.Selected);
	}
}
