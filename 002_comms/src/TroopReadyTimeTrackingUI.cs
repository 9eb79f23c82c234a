using System;
using UnityEngine;

/// <summary>
/// Over a troop's 3D stand: the time until the troop is back from its battle, following the stand
/// through the scene camera; hidden once it is back.
/// </summary>
public class TroopReadyTimeTrackingUI : MonoBehaviour
{
	public UILabel TimeLabel;

	private Troop3DContainer container;
	private Camera sceneCamera;

	public void Setup(Troop3DContainer container, Camera sceneCamera)
	{
		this.container = container;
		this.sceneCamera = sceneCamera;
		if (!TimeLabel)
		{
			TimeLabel = GetComponentInChildren<UILabel>(true);
		}
	}

	void Update()
	{
		if (!container || container.CurrentView == null)
		{
			return;
		}
		if (sceneCamera)
		{
			Vector3 viewport = sceneCamera.WorldToViewportPoint(container.transform.position);
			transform.position = RootUI.Instance.Camera.cachedCamera.ViewportToWorldPoint(viewport);
		}
		TroopView3DTime();
	}

	private void TroopView3DTime()
	{
		var troop = container.loadedTroop ? container.GetComponentInChildren<TroopViewComponent>() : null;
		TimeSpan left = troop == null || troop.Entity == null ? TimeSpan.Zero : TroopReturnTimeUtil.TimeRemainingForTroop(troop.Entity.TemplateAsTroop.troopUpgradePath);
		PopulateUtil.Activate(TimeLabel, left > TimeSpan.Zero ? DateUtils.CreateFriendlyTimeSpanString(left, string.Empty, true) : null);
	}
}
