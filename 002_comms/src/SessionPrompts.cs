using System;
using com.torvinex.wolf.config;
using UnityEngine;

/// <summary>
/// The prompts that guide the player: the one shown now (which may hold back deployment in
/// battle), and scripted dialogs. A dialog script is shown by its dialog prefab, "DialogScripts/"
/// and the script's id in Resources.
/// </summary>
public class SessionPrompts : ISessionManaged
{
	private const string DialogFolder = "DialogScripts/";

	private IActionPrompt current;

	/// <summary>
	/// The prompt shown now; null when none is, or it has closed.
	/// </summary>
	public IActionPrompt GetCurrent()
	{
		if (current != null && (current.IsClosed() || !current.IsValid()))
		{
			current = null;
		}
		return current;
	}

	/// <summary>
	/// Shows the script's dialog now and calls onDone when it closes; false (and no call) when the
	/// script has no dialog.
	/// </summary>
	public bool RunDialogDirect(DialogScript script, Action onDone)
	{
		GameObject prefab = script == null ? null : Resources.Load<GameObject>(DialogFolder + script.id);
		if (prefab == null)
		{
			Logger.InfoCh(LogChannels.Prompts, "No dialog for script " + (script == null ? "none" : script.id));
			return false;
		}
		SABaseDialog dialog = RootUI.AddDialogPrefab<SABaseDialog>(prefab);
		if (dialog == null)
		{
			return false;
		}
		dialog.Closed += d =>
		{
			if (onDone != null)
			{
				onDone();
			}
		};
		return true;
	}

	public void Update()
	{
	}

	public void Dispose()
	{
		if (current != null && !current.IsClosed())
		{
			current.Close();
		}
		current = null;
	}
}
