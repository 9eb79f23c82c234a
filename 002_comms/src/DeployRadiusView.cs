/*
 * Base view for a deployment marker that follows the pointer each frame. Update turns the mouse
 * position into a world point, decides validity and hands both to UpdatePosition, which subclasses
 * extend. A child transform scaled from Range shows the radius, and an optional overlay UI is
 * created on demand and told of moves, deploys and cancels.
 */
using System.Collections.Generic;

using UnityEngine;

public abstract class DeployRadiusView : MonoBehaviour
{
	public bool HasSpent;
	public Transform MaxObj;
	public DeployOverlayUI OverlayUIPrefab;

	protected DeployOverlayUI overlayUI;

	private float Scale = 1f;
	private float _Range = 6f;
	
	public float Range
	{
		get
		{
			return _Range;
		}
		private set
		{
			_Range = value;
		}
	}

	protected virtual void Update()
	{
		if (!WorldView.Current || TileWorld.Primary == null)
		{
			return;
		}
		
		Vector3 worldPosition = TileWorld.Primary.Inputs.GetDeployPositionFromView(WorldView.Current, Input.mousePosition, true);
		bool valid = Input.touchCount <= 1;	// Allow only 1 click at a time

		// When UI blocks the touch, subclasses may still allow it; by default they do not.
		if (valid && RootUI.IsTouchBlockedByUI(false))
		{
			valid = CheckIfCanPassThroughUI();
		}
		UpdatePosition(worldPosition, valid);
	}

	protected virtual bool CheckIfCanPassThroughUI()
	{
		return false;
	}
	
	protected virtual void UpdatePosition(Vector3 worldPoint, bool valid)
	{
		transform.position = TileViewUtils.ModelToView(worldPoint);

		if (overlayUI)
		{
			overlayUI.UpdatePosition(worldPoint, valid);
		}
	}

	public DeployOverlayUI GetOrCreateOverlay()
	{
		if (!overlayUI && OverlayUIPrefab)
		{
			var overlay = RootUI.AddPrefab<DeployOverlayUI>(OverlayUIPrefab.gameObject);
			overlayUI = overlay;
		}

		return overlayUI;
	}

	public virtual void Deployed()
	{
		SetHighlightEntities(null);

		if (overlayUI)
		{
			// A spent deploy removes the overlay; otherwise the overlay is told to finish its own
			// deploy.
			if (HasSpent)
			{
				Destroy(overlayUI.gameObject);
			}
			else
			{
				overlayUI.Deployed();
			}
		}

		Destroy(gameObject);
	}

	public virtual void Cancelled()
	{
		SetHighlightEntities(null);

		if (overlayUI)
		{
			overlayUI.Cancelled();
		}

		Destroy(gameObject);
	}

	protected void SetRange(float max)
	{
		Range = max;
		if (MaxObj)
		{
			// Radii below 1 hide the marker entirely.
			if (Range < 1f)
			{
				MaxObj.gameObject.SetActive(false);
			}
			else
			{
				MaxObj.gameObject.SetActive(true);
				MaxObj.localScale = Vector3.one * Scale * GetScale(Range);
			}
		}

	}

	protected void SetColor(Color color)
	{
		if (MaxObj != null)
		{
			var maxRenderers = MaxObj.GetComponentsInChildren<SpriteRenderer>();
			foreach (var renderer in maxRenderers)
				renderer.color = color;
		}
	}

	protected void SetSprite(Sprite sprite)
	{
		if (MaxObj != null)
		{
			var maxRenderers = MaxObj.GetComponentsInChildren<SpriteRenderer>();
			foreach (var renderer in maxRenderers)
				renderer.sprite = sprite;
		}
	}


	private float GetScale(float radius)
	{
		// Radius 2.5 gives (2.5 - 0.5) * 2 = 4, so the sprite spans four units at the default
		// scale of 1.
		return (radius-0.5f)*2f;
	}

	protected void SetHighlightEntities(List<TileEntity> entities)
	{
	}
}
