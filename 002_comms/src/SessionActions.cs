using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;

/// <summary>
/// Runs config actions (from triggers, chat, news, prompts) one after another as a sequence. Each
/// kind of action is carried out by the part of the game that handles it (camera, HUD, shop,
/// replays...), which registers for its kind; an action no part handles is passed over.
/// </summary>
public class SessionActions : ISessionManaged
{
	private readonly Dictionary<Type, Action<BaseAction>> handlers = new Dictionary<Type, Action<BaseAction>>();

	private readonly Queue<ActionSequence> sequences = new Queue<ActionSequence>();

	/// <summary>
	/// The part of the game that carries out actions of kind T.
	/// </summary>
	public void Handle<T>(Action<T> handler) where T : BaseAction
	{
		handlers[typeof(T)] = action => handler((T)action);
	}

	public ActionSequence Run(BaseAction action)
	{
		return Run(new BaseAction[] { action });
	}

	public ActionSequence Run(BaseAction[] actions)
	{
		ActionSequence sequence = new ActionSequence(actions);
		if (!sequence.Ended)
		{
			sequences.Enqueue(sequence);
		}
		return sequence;
	}

	/// <summary>
	/// Each frame, the sequence at the front carries out its actions.
	/// </summary>
	public void Update()
	{
		if (sequences.Count == 0)
		{
			return;
		}
		ActionSequence sequence = sequences.Dequeue();
		foreach (BaseAction action in sequence.Actions)
		{
			if (action == null)
			{
				continue;
			}
			Action<BaseAction> handler;
			if (handlers.TryGetValue(action.GetType(), out handler))
			{
				handler(action);
			}
			else
			{
				Logger.InfoCh(LogChannels.Actions, "No part of the game handles " + action.GetType().Name);
			}
		}
		sequence.Ended = true;
	}

	public void Dispose()
	{
		sequences.Clear();
		handlers.Clear();
	}
}
