using System;
using Holoville.HOTween;
using UnityEngine;

/// <summary>
/// The camera looking down on a world: it pans over the ground, zooms by height, can follow an
/// entity and shake. Pans and zooms move toward their targets smoothly; JumpToSmoothPos skips the
/// smoothing.
/// </summary>
public class IsoCamera : MonoBehaviour
{
	public static IsoCamera Current { get; private set; }

	public Camera theCamera;

	public float minZoom = 10f;

	public float maxZoom = 40f;

	/// <summary>
	/// Asked before the player may drag the camera; dragging is refused when it says no.
	/// </summary>
	public IsoCameraDraggable IsDraggableHandle;

	public event Action OnDragOrZoomChange;

	private Vector2 pan;
	private Vector2 panTarget;
	private float panSpeed;
	private float height = 25f;
	private float heightTarget = 25f;
	private float heightSpeed;
	private TileEntity following;
	private float shakeLeft;
	private float shakeAmount;

	public float CameraHeight
	{
		get { return height; }
		set
		{
			height = heightTarget = Mathf.Clamp(value, minZoom, maxZoom);
			Changed();
		}
	}

	void Awake()
	{
		Current = this;
		if (theCamera == null)
		{
			theCamera = GetComponent<Camera>();
		}
	}

	void OnDestroy()
	{
		if (Current == this)
		{
			Current = null;
		}
	}

	public Vector2 GetCurrentPan()
	{
		return pan;
	}

	public void AnimateCameraHeight(float targetHeight, float time, Action onComplete)
	{
		heightTarget = Mathf.Clamp(targetHeight, minZoom, maxZoom);
		heightSpeed = time <= 0f ? float.MaxValue : Mathf.Abs(heightTarget - height) / time;
		if (time <= 0f)
		{
			height = heightTarget;
			Changed();
		}
		if (onComplete != null)
		{
			onComplete();
		}
	}

	public void StopZooming()
	{
		heightTarget = height;
	}

	/// <summary>
	/// Moves to the ground position over the time given; no time jumps there.
	/// </summary>
	public void SoftPanToPosition(float x, float y, float time, Action onComplete)
	{
		PanTo(new Vector2(x, y), time);
		if (onComplete != null)
		{
			onComplete();
		}
	}

	public void HardPanToPosition(float x, float y, float time, TweenParms tweenParms)
	{
		following = null;
		PanTo(new Vector2(x, y), time);
	}

	/// <summary>
	/// A negative time or speed takes the camera's usual pace.
	/// </summary>
	public void PanToPosition(float x, float y, float time, float speed)
	{
		PanTo(new Vector2(x, y), time < 0f ? 0.5f : time);
	}

	private void PanTo(Vector2 target, float time)
	{
		panTarget = target;
		panSpeed = time <= 0f ? float.MaxValue : (panTarget - pan).magnitude / time;
		if (time <= 0f)
		{
			pan = panTarget;
			Changed();
		}
	}

	public void JumpToSmoothPos()
	{
		pan = panTarget;
		height = heightTarget;
		Place();
		Changed();
	}

	public void StartFollowingEntityForTechnique(TileEntity entity)
	{
		following = entity;
	}

	public void StopFollowingEntityForTechnique(TileEntity entity)
	{
		if (following == entity)
		{
			following = null;
		}
	}

	/// <summary>
	/// The arrival at a village: from high above the castle down to the normal height.
	/// </summary>
	public void StartCanvasIntro(TileEntity castle)
	{
		float target = height;
		height = maxZoom;
		AnimateCameraHeight(target, 1f, null);
		HardPanToPosition(castle.CenterPosition.x, castle.CenterPosition.y, 0f, null);
	}

	public void Shake(float seconds, float amount)
	{
		shakeLeft = seconds;
		shakeAmount = amount;
	}

	/// <summary>
	/// The view point on the ground (height 0) under a screen position: the ray through that point
	/// of the camera's view, met with the ground.
	/// </summary>
	public Vector3 ScreenToGroundPoint(Vector3 screenPosition)
	{
		if (theCamera == null)
		{
			return TileViewUtils.ModelToView(pan);
		}
		float aspect = (float)Screen.width / Screen.height;
		float h = 2f * (float)Math.Tan(theCamera.fieldOfView * 0.5f * Mathf.Deg2Rad);
		Vector3 local = new Vector3((screenPosition.x / Screen.width - 0.5f) * h * aspect, (screenPosition.y / Screen.height - 0.5f) * h, 1f);
		Vector3 origin = theCamera.transform.position;
		Vector3 direction = theCamera.transform.rotation * local;
		if (Mathf.Abs(direction.y) < 0.0001f)
		{
			return origin;
		}
		return origin + direction * (-origin.y / direction.y);
	}

	void LateUpdate()
	{
		if (following != null && !following.IsRemoved)
		{
			panTarget = new Vector2(following.CenterPosition.x, following.CenterPosition.y);
			panSpeed = float.MaxValue;
		}
		bool moved = false;
		if (pan != panTarget)
		{
			Vector2 toTarget = panTarget - pan;
			float step = panSpeed * Time.deltaTime;
			pan = toTarget.magnitude <= step ? panTarget : pan + toTarget.normalized * step;
			moved = true;
		}
		if (height != heightTarget)
		{
			float step = heightSpeed * Time.deltaTime;
			height = Mathf.Abs(heightTarget - height) <= step ? heightTarget : height + Mathf.Sign(heightTarget - height) * step;
			moved = true;
		}
		Place();
		if (moved)
		{
			Changed();
		}
	}

	/// <summary>
	/// Looks down at 45 degrees from the south-west onto the pan point.
	/// </summary>
	private void Place()
	{
		Vector3 ground = TileViewUtils.ModelToView(pan);
		Vector3 offset = new Vector3(-1f, 1.414f, -1f).normalized * height;
		if (shakeLeft > 0f)
		{
			shakeLeft -= Time.deltaTime;
			offset += new Vector3(Mathf.Sin(Time.time * 50f), 0f, Mathf.Cos(Time.time * 45f)) * shakeAmount;
		}
		transform.position = ground + offset;
		transform.rotation = Quaternion.LookRotation(ground - transform.position);
	}

	private void Changed()
	{
		if (OnDragOrZoomChange != null)
		{
			OnDragOrZoomChange();
		}
	}
}
