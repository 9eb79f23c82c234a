using System;
using System.Collections.Generic;

public partial class SessionCallbackQueues
{
	private class CanvasEntry
	{
		public Action<CanvasHud> action;
		public string name;
		public int priority;
	}

	private readonly List<CanvasEntry> canvas = new List<CanvasEntry>();

	public void QueueCanvas(Action<CanvasHud> action, string name = null, CanvasPriority priority = CanvasPriority.Standard)
	{
		CanvasEntry entry = new CanvasEntry { action = action, name = name, priority = (int)priority };
		int index = canvas.FindIndex(e => e.priority < entry.priority);
		if (index < 0)
		{
			canvas.Add(entry);
		}
		else
		{
			canvas.Insert(index, entry);
		}
	}

	/// <summary>
	/// Runs the next canvas action while the home world's HUD is shown.
	/// </summary>
	partial void PopCanvasQueue()
	{
		CanvasHud hud = CanvasHud.Instance;
		if (canvas.Count == 0 || !hud || !hud.gameObject.activeInHierarchy)
		{
			return;
		}
		CanvasEntry entry = canvas[0];
		canvas.RemoveAt(0);
		if (entry.name != null)
		{
			Logger.DebugCh(LogChannels.UI, "Running queued " + entry.name);
		}
		if (entry.action != null)
		{
			entry.action(hud);
		}
	}

	partial void ClearCanvasQueue()
	{
		canvas.Clear();
	}
}
