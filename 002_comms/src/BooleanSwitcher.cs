/*
 * Shows one of two groups of GameObjects based on a boolean. SetSwitch stores the state, activates
 * one array and deactivates the other, then notifies StateChanged listeners. Awake applies the
 * serialized starting state, and the enable, disable, toggle and static overloads all route
 * through SetSwitch.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

public class BooleanSwitcher : MonoBehaviour
{
	public GameObject[] enabledWhenTrue = new GameObject[0];

	public GameObject[] enabledWhenFalse = new GameObject[0];

	public bool Enabled;

	/// <summary>
	/// Backing delegate for StateChanged; synchronized add and remove keep concurrent subscriptions
	/// from overwriting each other.
	/// </summary>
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
		GameObject[] trueObjects = this.enabledWhenTrue;
		for (int i = 0; i < trueObjects.Length; i++)
		{
			GameObject trueObject = trueObjects[i];
			// Unity's implicit bool check skips empty or destroyed array entries instead of
			// throwing.
			if (trueObject)
			{
				trueObject.SetActive(enabled);
			}
		}
		GameObject[] falseObjects = this.enabledWhenFalse;
		for (int j = 0; j < falseObjects.Length; j++)
		{
			GameObject falseObject = falseObjects[j];
			if (falseObject)
			{
				falseObject.SetActive(!enabled);
			}
		}
		// Listeners run only after both groups are updated, so they observe the final active
		// states.
		if (this.cbx != null)
		{
			this.cbx(enabled);
		}
	}

	public static void SetSwitch(GameObject root, bool enabled)
	{
		// This call also finds a switcher on root itself, but skips switchers on inactive objects.
		BooleanSwitcher[] switchers = root.GetComponentsInChildren<BooleanSwitcher>();
		for (int i = 0; i < switchers.Length; i++)
		{
			BooleanSwitcher booleanSwitcher = switchers[i];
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
