// Stands in for the Unity engine: the frame loop, time, coroutines and the debug log.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	/// <summary>
	/// The player's frame loop, run by the host and the tests. Each frame: Start for scripts not
	/// started yet, FixedUpdate for each fixed step (0.02 s) the frame's time passed, Update, the
	/// events of the clips that animations and animators play, due Invokes, coroutines,
	/// LateUpdate, due Destroys, then coroutines waiting for the end of the frame. Time advances
	/// by <see cref="FrameStep"/> each frame; with <see cref="Realtime"/> set, the loop also waits
	/// so that frames keep pace with the wall clock.
	/// </summary>
	public static class PlayerLoop
	{
		/// <summary>Seconds of (unscaled) time each frame lasts.</summary>
		public static float FrameStep = 1f / 30f;
		/// <summary>When set, each frame waits until the wall clock reaches its time.</summary>
		public static bool Realtime;

		static readonly List<GameObject> s_Roots = new List<GameObject>();
		static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		static readonly List<(Object obj, float time)> s_Destroys = new List<(Object, float)>();
		static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
		static readonly Stopwatch s_Clock = Stopwatch.StartNew();
		static bool s_QuitRequested;

		class InvokeEntry
		{
			public MonoBehaviour target;
			public string method;
			public float time;
			public float repeat;
		}

		internal static void RequestQuit()
		{
			s_QuitRequested = true;
		}

		/// <summary>Runs frames until Application.Quit is called.</summary>
		public static void Run()
		{
			while (!s_QuitRequested)
			{
				RunFrame();
			}
		}

		/// <summary>Runs n frames, or fewer if Application.Quit is called.</summary>
		public static void Run(int frames)
		{
			for (int i = 0; i < frames && !s_QuitRequested; i++)
			{
				RunFrame();
			}
		}

		/// <summary>Runs one frame.</summary>
		public static void RunFrame()
		{
			Time.Advance(FrameStep);
			if (Realtime)
			{
				double wait = Time.unscaledTime - s_Clock.Elapsed.TotalSeconds;
				if (wait > 0)
				{
					Thread.Sleep(TimeSpan.FromSeconds(wait));
				}
			}
			SceneLoads.Step();
			StartPending();
			// Fixed steps are not capped per frame here, so a large FrameStep or timeScale runs as
			// many FixedUpdate passes as the frame's time covers; Unity limits the time caught up
			// in one frame to Time.maximumDeltaTime.
			while (Time.StepFixed())
			{
				foreach (MonoBehaviour b in s_Behaviours.ToArray())
				{
					if (b.m_Started && b.isActiveAndEnabled)
					{
						Messages.Call(b, "FixedUpdate");
					}
				}
			}
			foreach (MonoBehaviour b in s_Behaviours.ToArray())
			{
				if (b.m_Started && b.isActiveAndEnabled)
				{
					Messages.Call(b, "Update");
				}
			}
			// Animations and animators step here, before the frame's coroutines resume, unlike
			// Unity, which resumes yield null and WaitForSeconds coroutines after Update and
			// before its internal animation update.
			Animation.StepAll();
			Animator.StepAll();
			RunInvokes();
			Coroutines.ResumeFrame(false);
			foreach (MonoBehaviour b in s_Behaviours.ToArray())
			{
				if (b.m_Started && b.isActiveAndEnabled)
				{
					Messages.Call(b, "LateUpdate");
				}
			}
			RunDestroys();
			Coroutines.ResumeFrame(true);
			if (s_QuitRequested)
			{
				PlayerPrefs.Save();
			}
		}

		/// <summary>Destroys every object in the scene, stops all coroutines and invokes, and sets time and the pointer back to the start; for tests.</summary>
		public static void Reset()
		{
			foreach (GameObject root in s_Roots.ToArray())
			{
				Lifecycle.DestroyNow(root);
			}
			s_Roots.Clear();
			s_Behaviours.Clear();
			s_Destroys.Clear();
			s_Invokes.Clear();
			Coroutines.Clear();
			Animation.Clear();
			Animator.Clear();
			SceneLoads.Clear();
			s_QuitRequested = false;
			Time.Reset();
			Input.Reset();
			s_Clock.Restart();
		}

		static void StartPending()
		{
			bool any = true;
			while (any)
			{
				any = false;
				foreach (MonoBehaviour b in s_Behaviours.ToArray())
				{
					if (!b.m_Started && b.isActiveAndEnabled)
					{
						any = true;
						b.m_Started = true;
						object result = Messages.Call(b, "Start");
						IEnumerator routine = result as IEnumerator;
						if (routine != null && !b.m_Destroyed)
						{
							Coroutines.Start(b, routine, "Start");
						}
					}
				}
			}
		}

		internal static IEnumerable<GameObject> Roots()
		{
			return s_Roots.ToArray();
		}

		internal static void AddRoot(GameObject go)
		{
			if (!s_Roots.Contains(go))
			{
				s_Roots.Add(go);
			}
		}

		internal static void RemoveRoot(GameObject go)
		{
			s_Roots.Remove(go);
		}

		internal static void AddBehaviour(MonoBehaviour b)
		{
			s_Behaviours.Add(b);
		}

		internal static void RemoveBehaviour(MonoBehaviour b)
		{
			s_Behaviours.Remove(b);
		}

		internal static void ScheduleDestroy(Object obj, float t)
		{
			s_Destroys.Add((obj, Time.time + t));
		}

		static void RunDestroys()
		{
			foreach (var d in s_Destroys.ToArray())
			{
				if (d.time <= Time.time)
				{
					s_Destroys.Remove(d);
					Lifecycle.DestroyNow(d.obj);
				}
			}
		}

		internal static void AddInvoke(MonoBehaviour target, string method, float time, float repeat)
		{
			s_Invokes.Add(new InvokeEntry { target = target, method = method, time = Time.time + time, repeat = repeat });
		}

		internal static void CancelInvoke(MonoBehaviour target, string method)
		{
			s_Invokes.RemoveAll(e => e.target == (object)target && (method == null || e.method == method));
		}

		internal static bool IsInvoking(MonoBehaviour target, string method)
		{
			return s_Invokes.Exists(e => e.target == (object)target && e.method == method);
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry e in s_Invokes.ToArray())
			{
				if (e.time > Time.time || !s_Invokes.Contains(e))
				{
					continue;
				}
				if (!e.target.m_GameObject.IsLive)
				{
					continue;
				}
				if (e.repeat > 0f)
				{
					e.time += e.repeat;
				}
				else
				{
					s_Invokes.Remove(e);
				}
				MethodInfo m = Messages.Find(e.target.GetType(), e.method, false);
				if (m == null || m.GetParameters().Length != 0)
				{
					Debug.LogError("Trying to Invoke method: " + e.target.GetType().Name + "." + e.method + " couldn't be called.");
					continue;
				}
				Messages.Invoke(e.target, m, null);
			}
		}
	}

	public static class Time
	{
		static float s_Time;
		static float s_UnscaledTime;
		static float s_DeltaTime;
		static float s_UnscaledDeltaTime;
		static float s_Realtime;
		static int s_FrameCount;
		static float s_FixedTime;
		const float FixedStep = 0.02f;

		public static float timeScale = 1f;

		public static float time
		{
			get { return s_Time; }
		}

		internal static float unscaledTime
		{
			get { return s_UnscaledTime; }
		}

		public static float deltaTime
		{
			get { return s_DeltaTime; }
		}

		public static float unscaledDeltaTime
		{
			get { return s_UnscaledDeltaTime; }
		}

		public static int frameCount
		{
			get { return s_FrameCount; }
		}

		/// <summary>Seconds since the start, counted in frame steps (the wall clock when the loop runs in real time).</summary>
		public static float realtimeSinceStartup
		{
			get { return s_Realtime; }
		}

		internal static void Advance(float step)
		{
			s_FrameCount++;
			s_UnscaledDeltaTime = step;
			s_DeltaTime = step * timeScale;
			s_UnscaledTime += step;
			s_Time += s_DeltaTime;
			s_Realtime += step;
		}

		/// <summary>Moves fixed time on by one step if the frame's time has reached it.</summary>
		internal static bool StepFixed()
		{
			if (s_FixedTime + FixedStep > s_Time)
			{
				return false;
			}
			s_FixedTime += FixedStep;
			return true;
		}

		internal static void Reset()
		{
			s_FixedTime = 0f;
			s_Time = s_UnscaledTime = s_DeltaTime = s_UnscaledDeltaTime = s_Realtime = 0f;
			s_FrameCount = 0;
			timeScale = 1f;
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Routine;
		internal string m_MethodName;
		internal bool m_Done;
		internal int m_Frame;
		internal object m_Wait;
		internal float m_ResumeTime;
		internal readonly List<Coroutine> m_Waiters = new List<Coroutine>();

		internal Coroutine()
		{
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;

		public WaitForSeconds(float seconds)
		{
			m_Seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	/// <summary>Something that completes over frames: a scene load, an unload, a resource load.</summary>
	public class AsyncOperation : YieldInstruction
	{
		internal bool m_IsDone;
		internal float m_Progress;

		public bool isDone
		{
			get { return m_IsDone; }
		}

		public float progress
		{
			get { return m_IsDone ? 1f : m_Progress; }
		}

		internal void Complete()
		{
			m_Progress = 1f;
			m_IsDone = true;
		}
	}

	/// <summary>Runs coroutines: each one steps up to its next yield, and waits as that yield says.</summary>
	internal static class Coroutines
	{
		static readonly List<Coroutine> s_All = new List<Coroutine>();

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null)
			{
				Debug.LogError("routine is null");
				return null;
			}
			if (!owner.m_GameObject.IsLive)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { m_Owner = owner, m_Routine = routine, m_MethodName = methodName };
			owner.m_Coroutines.Add(c);
			s_All.Add(c);
			Step(c);
			return c;
		}

		internal static void Stop(Coroutine c)
		{
			if (c.m_Done)
			{
				return;
			}
			c.m_Done = true;
			c.m_Owner.m_Coroutines.Remove(c);
			s_All.Remove(c);
		}

		internal static void Clear()
		{
			s_All.Clear();
		}

		static void Step(Coroutine c)
		{
			if (c.m_Done)
			{
				return;
			}
			bool moved;
			try
			{
				moved = c.m_Routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				moved = false;
			}
			if (c.m_Done)
			{
				return;
			}
			if (!moved)
			{
				Finish(c);
				return;
			}
			object y = c.m_Routine.Current;
			c.m_Frame = Time.frameCount;
			c.m_Wait = y;
			WaitForSeconds seconds = y as WaitForSeconds;
			if (seconds != null)
			{
				c.m_ResumeTime = Time.time + seconds.m_Seconds;
				return;
			}
			IEnumerator nested = y as IEnumerator;
			if (nested != null)
			{
				Coroutine child = Start(c.m_Owner, nested, null);
				c.m_Wait = child;
				y = child;
			}
			Coroutine other = y as Coroutine;
			if (other != null)
			{
				if (other.m_Done)
				{
					Step(c);
				}
				else
				{
					other.m_Waiters.Add(c);
				}
			}
		}

		static void Finish(Coroutine c)
		{
			Stop(c);
			foreach (Coroutine w in c.m_Waiters.ToArray())
			{
				if (!w.m_Done && w.m_Wait == c)
				{
					Step(w);
				}
			}
		}

		static bool Ready(Coroutine c, bool endOfFrame)
		{
			object y = c.m_Wait;
			if (y is WaitForEndOfFrame)
			{
				return endOfFrame;
			}
			if (endOfFrame || c.m_Frame >= Time.frameCount)
			{
				return false;
			}
			if (y is Coroutine)
			{
				return false;
			}
			if (y is WaitForSeconds)
			{
				return Time.time >= c.m_ResumeTime;
			}
			AsyncOperation op = y as AsyncOperation;
			if (op != null)
			{
				return op.isDone;
			}
			WWW www = y as WWW;
			if (www != null)
			{
				return www.isDone;
			}
			return true;
		}

		internal static void ResumeFrame(bool endOfFrame)
		{
			foreach (Coroutine c in s_All.ToArray())
			{
				if (!c.m_Done && Ready(c, endOfFrame))
				{
					Step(c);
				}
			}
		}
	}

	public enum LogType
	{
		Error = 0,
		Assert = 1,
		Warning = 2,
		Log = 3,
		Exception = 4
	}

	public static class Debug
	{
		static readonly object s_Lock = new object();

		public static void Log(object message)
		{
			Write(LogType.Log, message);
		}

		public static void LogWarning(object message)
		{
			Write(LogType.Warning, message);
		}

		public static void LogError(object message)
		{
			Write(LogType.Error, message);
		}

		internal static void LogException(Exception exception)
		{
			Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace);
		}

		static void Write(LogType type, object message)
		{
			Write(type, message == null ? "Null" : message.ToString(), null);
		}

		static void Write(LogType type, string text, string stackTrace)
		{
			lock (s_Lock)
			{
				if (type == LogType.Log)
				{
					Console.Out.WriteLine(text);
				}
				else
				{
					Console.Error.WriteLine(type + ": " + text);
				}
			}
			Application.RaiseLog(text, stackTrace, type);
		}
	}
}
