/*
 * Shows a tooltip with the title and description given to Set, loading a default prefab from
 * config when none is assigned, replacing this anchor's current tooltip, then notifying listeners
 * and repositioning.
 */
using UnityEngine;
using System;
using com.torvinex.wolf.config;

public class CustomTextTooltipAnchor : TooltipAnchor
{
	public Tooltip ToolTipPrefab;

	private string title, desc;

	public event System.Action OnTooltipShown;

	public void Set(string title, string desc)
	{
		this.title = title;
		this.desc = desc;
	}
	public override void ShowTooltip()
	{
		// No tooltip appears while both strings are null or empty.
		if( string.IsNullOrEmpty(title) && string.IsNullOrEmpty(desc) )
			return;

		if(ToolTipPrefab == null)
		{
			UnityAsset asset = Config.Shared.uiConfig.defaultTooltipPrefab;
			// The loaded prefab stays in the field, so later calls skip loading.
			ToolTipPrefab = ((GameObject)ResourceLoader.Instance.Load(asset)).GetComponent<Tooltip>();
		}
		
		if (!ToolTipPrefab)
		{
			Logger.WarnCh("config", "Failed to load tooltip due to prefab being null.");
			return;
		}
		
		TooltipOverlay overlay = TooltipOverlay.Show();
		GameObject tooltipGameObject = NGUITools.AddChild(overlay.gameObject, ToolTipPrefab.gameObject);      
		// Any previous tooltip is destroyed after the new one is created.
		if (DisplayedTooltip)
			GameObject.Destroy(DisplayedTooltip.gameObject);

		DisplayedTooltip = tooltipGameObject.GetComponent<Tooltip>();

		DisplayedTooltip.SetUpTextDirectly(this.title, this.desc, string.Empty);

		if(OnTooltipShown != null)
			OnTooltipShown();

		UpdatePosition();
	}
}
