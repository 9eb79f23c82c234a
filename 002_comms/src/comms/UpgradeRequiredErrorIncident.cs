/*
 * Error incident for a required client upgrade. It tracks a forceupgrade event and opens a dialog
 * whose Continue button opens the stored upgrade URL. It also adds a backdrop and raises the
 * dialog's panel above other UI.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace comms
{
	public class UpgradeRequiredErrorIncident : ErrorIncident
	{
		public UpgradeRequiredErrorIncident(string upgradeUrl) : base(0, Lang.Tran("gateway-upgrade-required","Upgrade required."), null)
		{
			this.upgradeUrl = upgradeUrl;
		}

		public override void Show()
		{
			Analytics.TrackEvent("forceupgrade", null);

			string message = this.FriendlyMessage;
			BasicDialog dialog = BasicDialog.Show(message, new Dictionary<string, Action>() {
					{ Lang.Tran("error-dialog-Continue", "Continue"), delegate() {
							Debug.Log(">>>> GOTOURL: " + this.upgradeUrl);
							Application.OpenURL(this.upgradeUrl);
						}
					}});
			// Keeps the dialog open after Continue is pressed, so the prompt stays up.
			dialog.CloseOnClick = false;
			// The backdrop is optional, and a missing prefab just skips it.
			GameObject backdrop = Resources.Load<GameObject>("BackgroundWidget");
			
			if (backdrop != null)
			{
				GameObject go = GameObject.Instantiate(backdrop) as GameObject;
				go.name = "backgroud";
				// Parenting to the dialog with a zero local position and unit scale lines the
				// backdrop up with the dialog.
				go.transform.parent = dialog.transform;
				go.transform.localPosition = Vector3.zero;
				go.transform.localScale = Vector3.one;
			}
			
			UIPanel panel = dialog.GetComponent<UIPanel>();
			if (panel != null){
				// High depth and sorting order draw this panel over other panels; Refresh applies
				// them.
				panel.depth = 1000;
				panel.sortingOrder = 2;
				panel.Refresh();
			}
		}

		private string upgradeUrl;
	}
}
