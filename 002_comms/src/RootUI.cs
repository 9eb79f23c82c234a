using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scene's interface root, made on first use: prefabs and dialogs are added under it. Dialogs
/// form a stack; the top one is shown and the ones beneath are hidden until it closes.
/// </summary>
public class RootUI : SARootUI
{
	private static RootUI instance;

	public float DialogFadeIn = 0.2f;
	public float DialogFadeInScale = 0.9f;
	public float DialogFadeOut = 0.15f;
	public float DialogFadeOutScale = 0.9f;

	public bool TouchControlsEnabled = true;

	[SerializeField]
	private UISprite background;

	private readonly List<SABaseDialog> dialogs = new List<SABaseDialog>();

	public UICamera Camera { get; private set; }

	public int Height
	{
		get { return Screen.height; }
	}

	public static bool Exists
	{
		get { return instance; }
	}

	public static bool HasInstance()
	{
		return instance;
	}

	public static RootUI Instance
	{
		get
		{
			if (!instance)
			{
				GameObject root = new GameObject("UI Root");
				root.AddComponent<UIPanel>();
				instance = root.AddComponent<RootUI>();
			}
			return instance;
		}
	}

	void Awake()
	{
		instance = this;
		GameObject cameraObject = NGUITools.AddChild(gameObject);
		cameraObject.name = "Camera";
		cameraObject.AddComponent<Camera>();
		Camera = cameraObject.AddComponent<UICamera>();
		if (!background)
		{
			background = NGUITools.AddChild<UISprite>(gameObject);
			background.gameObject.SetActive(false);
		}
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	public float BackgroundAlpha
	{
		get { return background.alpha; }
		set { background.alpha = value; }
	}

	public void SetBackgroundVisible(bool visible)
	{
		background.gameObject.SetActive(visible);
	}

	/// <summary>
	/// True when touches must not reach the world: touch controls are off, the touch is over the
	/// interface, or (with includeDialogs) a blocking dialog is open.
	/// </summary>
	public static bool IsTouchBlockedByUI(bool includeDialogs = true)
	{
		if (!Exists)
		{
			return false;
		}
		return !instance.TouchControlsEnabled || IsTouchHittingUI() || (includeDialogs && instance.HasBlockingDialog());
	}

	public static GameObject AddPrefab(Object prefab)
	{
		return NGUITools.AddChild(Instance.gameObject, prefab as GameObject);
	}

	public static T AddPrefab<T>(Object prefab) where T : Component
	{
		GameObject go = AddPrefab(prefab);
		return go ? go.GetComponent<T>() : null;
	}

	/// <summary>
	/// Adds a dialog made from the prefab on top of the stack; null when there is no prefab.
	/// </summary>
	public static GameObject AddDialogPrefab(Object prefab)
	{
		GameObject dialogPrefab = prefab as GameObject;
		if (!dialogPrefab)
		{
			Logger.WarnCh("UI", "RootUI: no dialog prefab to add");
			return null;
		}
		GameObject go = AddPrefab(dialogPrefab);
		SABaseDialog dialog = go.GetComponent<SABaseDialog>();
		if (dialog)
		{
			Instance.PushDialog(dialog);
		}
		return go;
	}

	public static T AddDialogPrefab<T>(Object prefab) where T : Component
	{
		GameObject go = AddDialogPrefab(prefab);
		return go ? go.GetComponent<T>() : null;
	}

	private void PushDialog(SABaseDialog dialog)
	{
		SABaseDialog current = GetCurrentDialog();
		dialogs.Add(dialog);
		if (current)
		{
			current.Hide();
		}
		dialog.Show();
	}

	/// <summary>
	/// Takes a closing dialog off the stack; when it was the top one, the one beneath shows again.
	/// </summary>
	internal void RemoveDialog(SABaseDialog dialog)
	{
		bool wasTop = GetCurrentDialog() == dialog;
		dialogs.Remove(dialog);
		if (wasTop)
		{
			SABaseDialog next = GetCurrentDialog();
			if (next)
			{
				next.Show();
			}
		}
	}

	public SABaseDialog GetCurrentDialog()
	{
		dialogs.RemoveAll(d => !d);
		return dialogs.Count > 0 ? dialogs[dialogs.Count - 1] : null;
	}

	/// <summary>
	/// True when other dialogs wait beneath the top one.
	/// </summary>
	public bool HasQueuedDialogs()
	{
		dialogs.RemoveAll(d => !d);
		return dialogs.Count > 1;
	}

	public bool HasBlockingDialog()
	{
		return dialogs.Exists(d => d && d.IsBlocking);
	}

	public void CloseAllDialogs()
	{
		CloseDialogsAbove(0);
	}

	public void CloseAllButBottomDialog()
	{
		CloseDialogsAbove(1);
	}

	/// <summary>
	/// Destroys the hidden dialogs beneath the top one.
	/// </summary>
	public void DestroyAllInactiveDialogs()
	{
		SABaseDialog current = GetCurrentDialog();
		foreach (SABaseDialog dialog in GetComponentsInChildren<SABaseDialog>(true))
		{
			if (dialog != current && !dialog.gameObject.activeSelf)
			{
				dialogs.Remove(dialog);
				Destroy(dialog.gameObject);
			}
		}
	}

	private void CloseDialogsAbove(int keep)
	{
		GetCurrentDialog();
		for (int i = dialogs.Count - 1; i >= keep && i < dialogs.Count; i--)
		{
			dialogs[i].Close();
		}
	}
}
