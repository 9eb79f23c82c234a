/*
 * Base for scene views with a HUD and a lazily built overlay panel. Showing or hiding the view
 * shows or hides both and raises OnVisibilityChange. Destroying the view also destroys both.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class BaseSceneView : MonoBehaviour
{
	public IsoCamera Camera;

	public BaseHudUi HudUi;

	protected UIPanel _overlayUi;

	public event Action<bool> OnVisibilityChange;

	public UIPanel OverlayUi
	{
		get
		{
			// Unity's null check also catches a destroyed panel, so a destroyed overlay is rebuilt
			// on the next access.
			if (!_overlayUi)
			{
				// The overlay is parented under RootUI, not under this view, which is why
				// OnDestroy has to destroy it explicitly.
				GameObject overlayObject = NGUITools.AddChild(RootUI.Instance.gameObject);
				overlayObject.name = GetType().Name + "Overlay";
				_overlayUi = overlayObject.AddComponent<UIPanel>();
				_overlayUi.depth = -20;
				overlayObject.AddComponent<HideOnDialog>();
				ChannelHidden channelHidden = overlayObject.AddComponent<ChannelHidden>();
				channelHidden.SetChannel("bottom_hud");
			}
			return _overlayUi;
		}
	}

	public virtual GameObject AddOverlayUiPrefab(UnityEngine.Object prefab)
	{
		if (prefab is Component)
		{
			prefab = ((Component)prefab).gameObject;
		}
		// Component prefabs are swapped for their GameObject, because AddChild takes a GameObject.
		return NGUITools.AddChild(OverlayUi.gameObject, (GameObject)prefab);
	}

	public virtual T AddOverlayUiPrefab<T>(UnityEngine.Object prefab) where T : Component
	{
		GameObject added = AddOverlayUiPrefab(prefab);
		return (!added) ? ((T)null) : added.GetComponent<T>();
	}

	/// <summary>
	/// The Unity bool check on this gives false once the view is destroyed, without throwing.
	/// </summary>
	public bool Visible => this && base.gameObject.activeInHierarchy;

	public virtual IEnumerator OnViewArrival(SceneFlightPlan flightPlan)
	{
		yield break;
	}

	public virtual IEnumerator OnViewDeparture(SceneFlightPlan flightPlan)
	{
		yield break;
	}

	protected virtual void OnEnable()
	{
		// Uses the field, not OverlayUi, so enabling never creates an overlay that was never asked
		// for.
		GameObjectUtils.SetActiveIfExists(_overlayUi, value: true);
		GameObjectUtils.SetActiveIfExists(HudUi, value: true);
		if (OnVisibilityChange != null)
		{
			OnVisibilityChange(obj: true);
		}
	}

	protected virtual void OnDisable()
	{
		GameObjectUtils.SetActiveIfExists(_overlayUi, value: false);
		GameObjectUtils.SetActiveIfExists(HudUi, value: false);
		if (OnVisibilityChange != null)
		{
			OnVisibilityChange(obj: false);
		}
	}

	protected virtual void OnDestroy()
	{
		if (_overlayUi)
		{
			UnityEngine.Object.Destroy(_overlayUi.gameObject);
		}
		if (HudUi)
		{
			UnityEngine.Object.Destroy(HudUi.gameObject);
		}
	}
}
