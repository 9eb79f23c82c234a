/*
 * Background scene for troop dialogs. One main camera moves between two captured poses, central
 * and troop-left. The main troop container and a row of minion containers are filled from the
 * troop's view data. SetTroop calls CaptureCameraPositions before positioning, so the Animate and
 * Setup methods only move the camera once a troop has been set. Before that they only set the
 * animator flag.
 */
using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using UnityEngine;

public class TroopLeftAndCentralBackgroundView : DialogBackgroundSceneView<TroopLeftAndCentralBackgroundView>
{
	[SerializeField]
	private Troop3DContainer troopContainer;

	[SerializeField]
	private List<Troop3DContainer> minionContainers;

	[SerializeField]
	private Camera mainCamera;

	[SerializeField]
	private Animator cameraAnimator;

	[SerializeField]
	private Camera centralCamera;

	[SerializeField]
	private Camera troopLeftCamera;

	private CameraKeyframe centralCameraKeyframe;

	private CameraKeyframe troopLeftCameraKeyframe;

	private UnityAsset lastLoadedPrefab;

	public Camera Camera => mainCamera;

	public Troop3DContainer TroopContainer => troopContainer;

	/// <summary>
	/// Only the main camera is reported. The two pose cameras exist only to be captured.
	/// </summary>
	protected override List<Camera> GetCameras()
	{
		List<Camera> result = new List<Camera>();
		result.Add(mainCamera);
		return result;
	}

	public void CaptureCameraPositions()
	{
		// Each pose is captured once, on the first call, and later calls keep the first keyframe.
		if (centralCamera && centralCameraKeyframe == null)
		{
			centralCameraKeyframe = new CameraKeyframe();
			centralCameraKeyframe.Capture(centralCamera);
		}
		if (troopLeftCamera && troopLeftCameraKeyframe == null)
		{
			troopLeftCameraKeyframe = new CameraKeyframe();
			troopLeftCameraKeyframe.Capture(troopLeftCamera);
		}
		if (mainCamera)
		{
			mainCamera.gameObject.SetActive(value: true);
		}
		// The pose cameras are turned off so only the main camera renders, unless a pose camera is
		// the main camera itself.
		if (troopLeftCamera && (UnityEngine.Object)troopLeftCamera != (UnityEngine.Object)mainCamera)
		{
			troopLeftCamera.gameObject.SetActive(value: false);
		}
		if (centralCamera && (UnityEngine.Object)centralCamera != (UnityEngine.Object)mainCamera)
		{
			centralCamera.gameObject.SetActive(value: false);
		}
	}

	public void SetupCentralPosition()
	{
		// A zero duration moves the main camera straight to the pose.
		AnimateToCentralPosition(0f);
	}

	public void SetupTroopLeftPosition()
	{
		AnimateToTroopLeftPosition(0f);
	}

	public void AnimateToCentralPosition(float duration = 0.5f)
	{
		if (cameraAnimator)
		{
			cameraAnimator.SetBoolIfExists("central", value: true);
		}
		if (centralCameraKeyframe != null)
		{
			centralCameraKeyframe.SetOn(mainCamera, duration);
		}
	}

	public void AnimateToTroopLeftPosition(float duration = 0.5f)
	{
		if (cameraAnimator)
		{
			cameraAnimator.SetBoolIfExists("central", value: false);
		}
		if (troopLeftCameraKeyframe != null)
		{
			troopLeftCameraKeyframe.SetOn(mainCamera, duration);
		}
	}

	public void SetTroop(IEntity3DView troop, bool isStasisLocked, string postLoadAnimationTrigger)
	{
		// If the same UI prefab is already loaded, nothing is rebuilt. The trigger is only fired
		// on animators that are active and enabled.
		if (lastLoadedPrefab != null && lastLoadedPrefab == troop.GetUiPrefabAsset(false))
		{
			if (!string.IsNullOrEmpty(postLoadAnimationTrigger))
			{
				Animator[] animators = GetComponentsInChildren<Animator>(includeInactive: true);
				foreach (Animator target in animators)
				{
					if (target.isActiveAndEnabled)
					{
						target.SetTriggerIfExists(postLoadAnimationTrigger);
					}
				}
			}
			return;
		}
		lastLoadedPrefab = troop.GetUiPrefabAsset(false);
		CaptureCameraPositions();
		if (troopContainer)
		{
			troopContainer.Setup(troop, isStasisLocked, setAnimationTriggerAfterLoad: postLoadAnimationTrigger);
		}
		ShowMinionsInSpaceship(troop, isStasisLocked);
	}

	/// <summary>
	/// Needs a minion list and the ShowMinionsInSpaceship flag, otherwise it leaves the minion
	/// containers untouched.
	/// </summary>
	private void ShowMinionsInSpaceship(IEntity3DView troop, bool isStasisLocked)
	{
		if (minionContainers == null || !ClientFeatureFlags.IsFeatureEnabled(ClientFeatureFlags.ClientFeatureType.ShowMinionsInSpaceship))
		{
			return;
		}
		List<TroopTemplate> minionTroops = new List<TroopTemplate>();
		TroopTemplate[] spawnedTroops = troop.GetSpawnedTroops();
		if (spawnedTroops != null)
		{
			foreach (TroopTemplate troopTemplate in spawnedTroops)
			{
				TroopTemplate t = troopTemplate;
				// A spawned troop from another faction than the player's is replaced by the same
				// level on its rival path, if there is one.
				if (t.troopUpgradePath != null && t.troopUpgradePath.troopIdentity != null && Session.HasProfile && Session.Instance.Profile.Faction.HasFaction() && t.troopUpgradePath.troopIdentity.faction_id != Session.Instance.Profile.Faction.Faction.id)
				{
					TroopUpgradePath rivalUpgradePath = t.troopUpgradePath.rivalUpgradePath;
					if (rivalUpgradePath != null)
					{
						t = EntityConfigUtils.FindTroopByPathAndLevel(rivalUpgradePath, t.level);
					}
				}
				// A null lookup drops the minion, which moves later minions down one container.
				if (t != null)
				{
					minionTroops.Add(t);
				}
			}
		}
		// Example: three containers and two minions fill containers 0 and 1 and clear container 2.
		// When stasis-locked, all three are cleared.
		for (int i = 0; i < minionContainers.Count; i++)
		{
			Troop3DContainer troop3DContainer = minionContainers[i];
			if (!(troop3DContainer == null))
			{
				if (i < minionTroops.Count && !isStasisLocked)
				{
					TroopTemplate data = minionTroops[i];
					troop3DContainer.SetupTroop(data, false);
					TroopViewComponent troopViewComponent = troop3DContainer.GetTroop();
					if (troopViewComponent != null)
					{
						RandomMotion randomMotion = troopViewComponent.gameObject.GetComponentInChildren<RandomMotion>();
						if (randomMotion != null)
						{
							// Restarts the random motion and steps it 100 times while the minion
							// is being set up.
							randomMotion.OnEnable();
							for (int j = 0; j < 100; j++)
							{
								randomMotion.Update();
							}
						}
					}
				}
				else
				{
					troop3DContainer.Setup(null, false);
				}
			}
		}
	}

	protected void HideMinions()
	{
		if (minionContainers != null)
		{
			minionContainers.ForEach(delegate(Troop3DContainer m)
			{
				m.gameObject.SetActive(value: false);
			});
		}
	}

	public void HandleTap()
	{
		if (troopContainer)
		{
			troopContainer.HandleTap();
		}
	}

	/// <summary>
	/// Passed straight to the main troop container, with true selecting vehicle form.
	/// </summary>
	public void SetChangeFormState(bool vehicle)
	{
		if (troopContainer)
		{
			troopContainer.SetChangeFormState(vehicle);
		}
	}

	public void DisableCameraAnimation()
	{
		if (cameraAnimator)
		{
			cameraAnimator.enabled = false;
		}
	}

	public void EnableCameraAnimation()
	{
		if (cameraAnimator)
		{
		}
	}
}
