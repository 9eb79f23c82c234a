using System;
using com.torvinex.wolf.config;

/// <summary>
/// What a requirement dialog shows: the texts, the call to action and its cost, the picture (an
/// image asset or a building), and the callback told whether the player took the action.
/// </summary>
public class RequirementDialogData
{
	/// <summary>
	/// The dialog prefab; the image requirement dialog unless set.
	/// </summary>
	public UnityAsset Dialog = Config.Shared.uiConfig.imageResourceRequirementDialog;
	public string Title;
	public string Desc;
	public string CTA;
	public Resource ResourceCost;
	public bool FreeTopup;
	public BuildingTemplate buildingTemplate;
	public UnityAsset imageAsset;
	public Action<bool> Callback;
}
