/*
 * Keeps a UI object at the screen position of a tracked transform plus an offset, optionally
 * scaling it by camera zoom or height, and destroys the object once its tracked transform is gone.
 */
using UnityEngine;

public class TransformTrackingUI : MonoBehaviour
{
    public Vector3 Offset;    
    public float zoomScaleFactor;
	public float heightScaleFactor;

	/// <summary>
	/// Separates never having tracked anything from a lost target, so only a lost target triggers
	/// destruction.
	/// </summary>
	bool isTracking;
	public Transform TrackingTransform { get; private set; }

    public virtual void Track(Transform view)
    {
        TrackingTransform = view;
        isTracking = true;
    }

    protected virtual void LateUpdate()
    {
        if (TrackingTransform != null)
        {
            IsoCamera camera = IsoCamera.Current;
            if (!camera) // Editor case.
            {
                return;
            }

            this.transform.position = TileViewUtils.UIPositionFromView(camera.theCamera, TrackingTransform.position + Offset, this.transform);
            if (zoomScaleFactor != 0.0f)
            {
                this.transform.localScale = Vector3.one * zoomScaleFactor / camera.theCamera.fieldOfView;
            }
			// Applied after the zoom scale, so when both factors are non-zero the height scale
			// wins.
			if (heightScaleFactor != 0.0f)
			{
				this.transform.localScale = Vector3.one * heightScaleFactor / camera.CameraHeight;
			}
        }
        else if (isTracking)
        {
            Destroy(gameObject);
        }
    }
}
