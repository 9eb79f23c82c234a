/*
 * Keeps one live instance per concrete subclass of a 3D scene shown behind a UI dialog, tied to
 * that dialog through a DialogSceneHandle. Ensure loads a prefab through ResourceLoader, destroys
 * any current instance, instantiates the new one and then runs Setup, which picks the current
 * RootUI dialog and attaches the handle to it. Awake runs during instantiation, before Setup, and
 * either adds a blur over the subclass's cameras or dims the RootUI background. Enabling the view
 * hides the RootUI background; destroying the live instance restores it and unloads unused assets.
 * CameraKeyframe records a camera pose and later moves a camera back to it.
 */
using UnityEngine;
using Holoville.HOTween;
using System;
using System.Collections.Generic;

/// <summary>
/// A 3D scene displayed behind a dialog or page.
/// The scene is managed by a DialogSceneHandle that is added to the background asset this view was created for
/// </summary>
public class DialogBackgroundSceneView<ConcreteView> : MonoBehaviour 
	where ConcreteView : DialogBackgroundSceneView<ConcreteView>
{
	/// <summary>
	/// Set only by Ensure and cleared by the pointed-to instance's OnDestroy; because the generic
	/// type references itself, each concrete subclass gets its own static slot.
	/// </summary>
	public static ConcreteView Instance { get; private set; }

    private const float CAMERA_TWEEN_DURATION = .5f;    //in seconds

    [NonSerialized]
    public SABaseDialog BackgroundForDialog;    //The background asset that this was created for

    private DialogSceneHandle handle;
    private CameraBackgroundUIBlur backgroundBlur;

    /// <summary>
    /// Does nothing when an instance already exists or the getter is null; a load that yields no
    /// GameObject leaves Instance unset.
    /// </summary>
    public static void Ensure(Func<com.torvinex.wolf.config.GameConfig, com.torvinex.wolf.config.UnityAsset> unityAssetGetter, bool withDialogHandle = true)
    {
		if(!Instance && unityAssetGetter != null)
		{
			var prefab = ResourceLoader.Instance.LoadWithFallback(unityAssetGetter) as GameObject;
			if(prefab != null)
			{
				Ensure(prefab, withDialogHandle);
			}
		}
    }

	/// <summary>
	/// Unity's Destroy takes effect later, so the old instance's OnDestroy runs after Instance
	/// already points at the new one and skips its reset, leaving the RootUI background hidden
	/// across the swap.
	/// </summary>
	public static void Ensure(GameObject loaded, bool withDialogHandle = true)
	{
        if(Instance != null)
        {
            ConcreteView instance = Instance;
            instance.DestroyInstance();
        }

        // Instantiate runs Awake before Setup, so GetCameras overrides cannot rely on
        // BackgroundForDialog yet.
        Instance = ((GameObject)Instantiate(loaded)).GetComponent<ConcreteView>();
        ConcreteView concreteViewInstance = Instance;
        concreteViewInstance.Setup(withDialogHandle);
	}
        
    /// <summary>
    /// A dialog assigned before Setup is kept; otherwise the current RootUI dialog is used, and
    /// when neither exists no handle is attached.
    /// </summary>
    private void Setup(bool withDialogHandle = true ) 
	{
        if(BackgroundForDialog == null)
        {
            this.BackgroundForDialog = RootUI.Instance.GetCurrentDialog();
        }

		if (BackgroundForDialog) 
		{
            if(withDialogHandle)
            {
                this.handle = this.BackgroundForDialog.gameObject.AddComponent<DialogSceneHandle>();
                this.handle.Setup(this.gameObject, this.BackgroundForDialog);
            }
        }
	}

    /// <summary>
    /// Subclasses return the cameras to blur behind the UI; an empty list selects the half-alpha
    /// background instead.
    /// </summary>
    protected virtual List<Camera> GetCameras()
    {
        return new List<Camera>();
    }

	protected virtual void Awake()
	{
		WorldDisabler.Attach(this.transform);

        //Only want background blur if not overriden
        List<Camera> cameras = this.GetCameras();
        if (cameras.Count > 0)
        {
            this.backgroundBlur = this.gameObject.AddComponent<CameraBackgroundUIBlur>();
            this.backgroundBlur.SetCameras(cameras);
        }
        else
        {
            RootUI.Instance.BackgroundAlpha = .5f;
        }
    }


	void OnEnable()
	{
		RootUI.Instance.SetBackgroundVisible(false);
	}

	void OnDestroy()
	{
		if(Instance == this)
		{
            //Reset stuff
			Instance = null;

		    if(RootUI.HasInstance())
			{
				RootUI.Instance.SetBackgroundVisible(true);
			}

			Resources.UnloadUnusedAssets();
		}
	}

	/// <summary>
	/// Destroys the static instance, which need not be the object this is called on.
	/// </summary>
	public void DestroyInstance()
	{
		if(Instance != null)
		{
            ConcreteView instance = Instance;
			Destroy(instance.gameObject);
		}
	}

    /// <summary>
    /// Unlinks and removes the handle so the dialog stops managing this scene; a second call finds
    /// the field null and does nothing.
    /// </summary>
    public void RemoveDialogHandle()
    {
        if(this.handle != null)
        {
            this.handle.Unlink();
            Destroy(this.handle);
            this.handle = null;
        }
    }
		
	// Holds information about a keyframe to be set and animated on the background camera
	public class CameraKeyframe
	{
		public Quaternion rotation;
		public Vector3 position;
		public float fov;

		public float? translationDuration;
		public float? rotationDuration;

        /// <summary>
        /// Captures local rotation but world position, matching how SetOn writes them back; the
        /// source camera is switched off so it only serves as a stored pose.
        /// </summary>
        public void Capture(Camera source)
        {
            this.rotation = source.transform.localRotation;
            this.position = source.transform.position;
            this.fov = source.fieldOfView;

            //Make sure the camera is inactive
            source.gameObject.SetActive(false);
        }

		//Setup the keyframe on the given camera
		public void SetOn(Camera source, float animationDuration)
		{
			Logger.DebugCh("anim", "Setup camera keyframe animationDuration=" + animationDuration, source);
            // RandomMotion is disabled and reset first so its drift does not fight the move; it
            // comes back on when the position tween finishes, or right away for an instant move.
            RandomMotion motion = source.GetComponent<RandomMotion>();
            if (motion && motion.enabled)
            {
                motion.enabled = false;
                motion.Reset();
            }
            // Tween transition, can translate/rotate/zoom
            if (animationDuration > 0f)
            {
                // All three tweens share one duration and easing, so rotation, position and field
                // of view arrive together.
                TweenRotationQuat rotTween = TweenRotationQuat.Begin(source.gameObject, animationDuration, rotation);
                rotTween.method = UITweener.Method.EaseInOut;

                TweenPosition posTween = TweenPosition.Begin(source.gameObject, animationDuration, position, true);
                posTween.method = UITweener.Method.EaseInOut;

                TweenFOV fovTween = TweenFOV.Begin(source.gameObject, animationDuration, fov);
                fovTween.method = UITweener.Method.EaseInOut;

                if (motion)
                {
                    posTween.AddOnFinished(() => { motion.enabled = true; });
                }
            }
            // Instant transition
            else
			{
                source.transform.localRotation = rotation;
                source.transform.position = position;
                source.fieldOfView = fov;

                if (motion)
                {
                    motion.enabled = true;
                }
            }
		}
	}
}
