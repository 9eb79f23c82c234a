using System;
using System.Runtime.CompilerServices;
using UnityEngine;

public class BooleanSwitcher : MonoBehaviour
{
	public GameObject[] enabledWhenTrue = new GameObject[0];

	public GameObject[] enabledWhenFalse = new GameObject[0];

	public bool Enabled;

	private Action<bool> cbx;

	public event Action<bool> StateChanged
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		add
		{
			this.cbx += value;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		remove
		{
			this.cbx -= value;
		}
	}

	public BooleanSwitcher()
	{
	}

	private void Awake()
	{
		// Applies the inspector value so scene objects match from the start.
		this.SetSwitch(this.Enabled);
	}

	public void DisableSwitcher()
	{
		this.SetSwitch(false);
	}

	public void EnableSwitcher()
	{
		this.SetSwitch(true);
	}

	public void SetSwitch(bool enabled)
	{
		this.Enabled = enabled;
		GameObject[] gameObjectArray = this.enabledWhenTrue;
		for (int i = 0; i < (int)gameObjectArray.Length; i++)
		{
			GameObject gameObject = gameObjectArray[i];
			// Unity's bool check also skips destroyed objects and empty slots.
			if (gameObject)
			{
				gameObject.SetActive(enabled);
			}
		}
		// An object listed in both arrays ends up following this loop, since it runs last.
		GameObject[] gameObjectArray1 = this.enabledWhenFalse;
		for (int j = 0; j < (int)gameObjectArray1.Length; j++)
		{
			GameObject gameObject1 = gameObjectArray1[j];
			if (gameObject1)
			{
				gameObject1.SetActive(!enabled);
			}
		}
		// Fires on every call, even when the state is unchanged.
		if (this.cbx != null)
		{
			this.cbx(enabled);
		}
	}

	public static void SetSwitch(GameObject root, bool enabled)
	{
		// Includes root's own switcher; switchers on inactive objects are skipped by default.
		BooleanSwitcher[] componentsInChildren = root.GetComponentsInChildren<BooleanSwitcher>();
		for (int i = 0; i < (int)componentsInChildren.Length; i++)
		{
			BooleanSwitcher booleanSwitcher = componentsInChildren[i];
			if (booleanSwitcher)
			{
				booleanSwitcher.SetSwitch(enabled);
			}
		}
	}

	public void ToggleSwitcher()
	{
		this.SetSwitch(!this.Enabled);
	}
}
