/*
 * Base for a loading step run as a coroutine. LoadTask first waits out a lost connection behind a
 * dialog, takes a transition lock and waits for every dependency to finish. It then drives the
 * subclass's Load enumerator, marks Progress as 1 and releases the lock. Changes to Progress and
 * Text raise events for listeners.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public abstract class LoadingTask : MonoBehaviour
{
	public IEnumerator Task;

	private Transition.Lock transitionLock;

	/// <summary>
	/// Default weight when a subclass computes none; BundleLoadingTask replaces it with its
	/// download size.
	/// </summary>
	public float TaskWeight = 524288f;

	public readonly List<LoadingTask> Dependencies = new List<LoadingTask>();

	public float Progress { get; private set; }

	public bool Running { get; private set; }

	public string Text { get; private set; }

	public event Action ProgressUpdated;

	public event Action TextUpdated;

	public Coroutine StartLoad()
	{
		return StartCoroutine(LoadTask());
	}

	protected abstract IEnumerable Load();

	private IEnumerator LoadTask()
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			DataDownLoadNoteDialog dialog = DataDownLoadNoteDialog.Show(Lang.Tran("dialog-disconnected"));
			dialog.DisplayAccessButton();
			while (Application.internetReachability == NetworkReachability.NotReachable)
			{
				yield return null;
			}
		}
		AcquireTransition();
		// A dependency counts as done only when it is not running and its Progress has reached 1,
		// which LoadTask sets at its end.
		while (Dependencies.Any((LoadingTask dep) => dep.Running || dep.Progress < 1f))
		{
			yield return null;
		}
		Logger.InfoCh("load", "Running task " + GetType().Name);
		Running = true;
		// The foreach casts every yielded item to YieldInstruction, so Load implementations should
		// yield those or null.
		foreach (YieldInstruction i in Load())
		{
			yield return i;
		}
		Running = false;
		Progress = 1f;
		ReleaseTransition();
		Logger.InfoCh("load", "Finished task " + GetType().Name);
	}

	protected void AcquireTransition()
	{
		if (transitionLock == null)
		{
			transitionLock = Transition.Show();
		}
	}

	protected void ReleaseTransition()
	{
		if (transitionLock != null)
		{
			transitionLock.Release();
			transitionLock = null;
		}
	}

	protected void AddProgress(float delta)
	{
		SetProgress(Progress + delta);
	}

	protected void SetProgress(float progress)
	{
		Progress = progress;
		if (this.ProgressUpdated != null)
		{
			this.ProgressUpdated();
		}
	}

	protected void SetText(string text)
	{
		Text = text;
		if (this.TextUpdated != null)
		{
			this.TextUpdated();
		}
	}
}
