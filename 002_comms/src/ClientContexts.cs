using System;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.wolf.config;

/// <summary>
/// Where the player is, as a stack of client contexts (the world being loaded, a dialog, the shop);
/// the top one is the current context. A change raises OnNewContext, so that what depends on the
/// context (requirements, prompts, timelines) looks again; InvalidateContext asks for that on the
/// next frame.
/// </summary>
public class ClientContexts : ISessionManaged
{
	private readonly List<ClientContext> stack = new List<ClientContext>();

	private bool invalid;

	public event Action<ClientContext> OnNewContext;

	public event Action OnNewContextNoArg;

	public ClientContext Context
	{
		get { return stack.Count > 0 ? stack[stack.Count - 1] : null; }
	}

	public void PushContext(ClientContext context)
	{
		stack.Add(context);
		Logger.DebugCh(LogChannels.Actions, "Context pushed: " + GetContextTrackingString());
		Raise();
	}

	public void RemoveContext(ClientContext context)
	{
		if (stack.Remove(context))
		{
			Logger.DebugCh(LogChannels.Actions, "Context removed: " + GetContextTrackingString());
			Raise();
		}
	}

	public void InvalidateContext()
	{
		invalid = true;
	}

	/// <summary>
	/// Tells everything that depends on the context to look again now; returns the action sequence
	/// that this started for the player to follow, or null.
	/// </summary>
	public ActionSequence ReevaluateContext()
	{
		invalid = false;
		Raise();
		return null;
	}

	/// <summary>
	/// The contexts from the bottom of the stack up, for logs and analytics.
	/// </summary>
	public string GetContextTrackingString()
	{
		return string.Join("/", stack.Select(c => c == null ? "none" : c.GetType().Name).ToArray());
	}

	private void Raise()
	{
		if (OnNewContext != null)
		{
			OnNewContext(Context);
		}
		if (OnNewContextNoArg != null)
		{
			OnNewContextNoArg();
		}
	}

	public void Update()
	{
		if (invalid)
		{
			ReevaluateContext();
		}
	}

	public void Dispose()
	{
		stack.Clear();
		OnNewContext = null;
		OnNewContextNoArg = null;
	}
}
