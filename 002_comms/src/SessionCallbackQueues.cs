using System;
using System.Collections.Generic;

/// <summary>
/// Things to do later, when the player can take them in: the canvas queue runs its actions on
/// the home world's HUD while it is shown; the non-battle queue
/// runs its actions one at a time, none while a scene loads or a blocking dialog is up (a dialog
/// that does not block pops the next one); player XP actions (level-up dialogs) go first. Higher
/// priority runs first; equal priorities run in the order queued.
/// </summary>
public class SessionCallbackQueues : ISessionManaged
{
	public enum CanvasPriority
	{
		Standard = 0
	}

	public enum NonBattlePriority
	{
		Standard = 0,
		HeavyDialog = 1
	}

	private class Entry
	{
		public Action action;
		public string name;
		public int priority;
	}

	private readonly List<Entry> nonBattle = new List<Entry>();

	private readonly Queue<Action> playerXP = new Queue<Action>();

	public void QueueNonBattle(Action action, string name = null, NonBattlePriority priority = NonBattlePriority.Standard)
	{
		Entry entry = new Entry { action = action, name = name, priority = (int)priority };
		int index = nonBattle.FindIndex(e => e.priority < entry.priority);
		if (index < 0)
		{
			nonBattle.Add(entry);
		}
		else
		{
			nonBattle.Insert(index, entry);
		}
	}

	public void QueuePlayerXP(Action action)
	{
		playerXP.Enqueue(action);
	}

	/// <summary>
	/// Runs the next queued action (player XP first), if there is one.
	/// </summary>
	public void PopNonBattleQueue()
	{
		Action action = null;
		if (playerXP.Count > 0)
		{
			action = playerXP.Dequeue();
		}
		else if (nonBattle.Count > 0)
		{
			Entry entry = nonBattle[0];
			nonBattle.RemoveAt(0);
			action = entry.action;
			if (entry.name != null)
			{
				Logger.DebugCh(LogChannels.UI, "Running queued " + entry.name);
			}
		}
		if (action != null)
		{
			action();
		}
	}

	public void Update()
	{
		PopCanvasQueue();
		if (!Session.Instance.Scenes.TravellingOrTransitioning && (!RootUI.Exists || !RootUI.Instance.HasBlockingDialog()))
		{
			PopNonBattleQueue();
		}
	}

	public void Dispose()
	{
		nonBattle.Clear();
		playerXP.Clear();
		ClearCanvasQueue();
	}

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
	private void PopCanvasQueue()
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

	private void ClearCanvasQueue()
	{
		canvas.Clear();
	}
}
