/*
 * Shows a storage upgrade as the total resource cap animating from its earlier value to the
 * current one, with a description chosen by the building's upgrade path.
 */
using System;
using com.torvinex.wolf.config;
using UnityEngine;

public class UpgradedStorageDialog : UpgradedBuildingDialog
{
	[Serializable]
	internal class UpgradePathInfo
	{
		[SerializeField, UnityReference("gameConfig", "UpgradePath")]
		internal string upgradePathKey;
		[SerializeField, UnityReference("langConfig", "Translation")]
		internal string textKey;
	}
	private int thisTotalCap;
	[SerializeField]
	private UILabel description;
	[SerializeField]
	private UpgradedStorageDialog.UpgradePathInfo[] pathInfos;
	protected override void StartPopulation()
	{
		base.StartPopulation();
		this.thisTotalCap = Session.Instance.Profile.Resources.GetCap(this.thisTemplate.resourceStorageType, false);
		int updatedValue;
		if (this.previousTemplate != null)
		{
			// The profile cap already includes this upgrade, so subtracting what it added gives
			// the old cap, e.g. a cap of 5000 with 3000 now and 2000 before starts from 4000.
			updatedValue = this.thisTotalCap - (this.thisTemplate.resourceStorageAmount - this.previousTemplate.resourceStorageAmount);
		}
		else
		{
			updatedValue = this.thisTotalCap - this.thisTemplate.resourceStorageAmount;
		}
		this.UpdatedValue = updatedValue;
		if (this.description && this.pathInfos != null)
		{
			// The first entry whose key matches the template's upgrade path supplies the text;
			// with no match the label is left unchanged.
			UpgradedStorageDialog.UpgradePathInfo upgradePathInfo = Array.Find<UpgradedStorageDialog.UpgradePathInfo>(this.pathInfos, (UpgradedStorageDialog.UpgradePathInfo pi) => pi.upgradePathKey == this.thisTemplate.buildingUpgradePath_id);
			if (upgradePathInfo != null)
			{
				this.description.text = Lang.Tran(upgradePathInfo.textKey, (string)null);
			}
		}
	}
	public override void OnAnimationMarker(int markIndex)
	{
		base.OnAnimationMarker(markIndex);
		if (markIndex == 1)
		{
			this.AnimateUpdatedValue(this.thisTotalCap);
		}
	}
}
