/*
 * Base session for a tile world. It provides virtual hooks for loading, arriving at and leaving
 * the world view, for end-of-session navigation and for a determinism log. Engine code calls
 * RecordLog and RecordStack. Log lines gain the tick, random count, unique index and, in battles,
 * the destruction percent, while stack records are numbered and run-length encoded between those
 * lines. LogStackTraces appends the tables that map the numbers back to methods. Lines starting
 * with '#' come from RecordInteractionLog, and StripNonDeterministicLog removes them before logs
 * are compared. Battle subclasses share the intro tasks, which chain the pre-battle screen, the
 * HUD and camera moves.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using Holoville.HOTween;
using UnityEngine;

public class WorldSession : TileWorldComponent {

	/// <summary>
	/// Compares method-index lists by content, so the same call path maps to one trace number
	/// whichever list instance is looked up. Two nulls are equal; a single null is not.
	/// </summary>
	private class StackTraceComparer : IEqualityComparer<List<int>> {

		public StackTraceComparer() {}

		public bool Equals(List<int> x, List<int> y) {
			if (x != null && y != null && x.Count == y.Count) {
				for (int count = x.Count, i = 0; i < count; i++) {
					if (x[i] != y[i]) {
						return false;
					}
				}
				return true;
			}
			return x == null && y == null;
		}

		public int GetHashCode(List<int> obj) {
			int hashcode = 0;
			for (int count = obj.Count, i = 0; i < count; i ++) {
				// After a few entries, older bits are shifted out, so long traces can share a
				// hash; Equals still tells them apart.
				hashcode = hashcode << 5 | obj[i];
			}
			return hashcode;
		}
	}

	private const int MAX_INTERACTION_LOG_COUNT = 128;

	private System.Text.StringBuilder debugLog = new System.Text.StringBuilder();
	private int lastTraceIndex = -1;
	private int numberOfLastTraceIndex;
	private bool needNewline;
	/// <summary>
	/// Maps a call path, as method indices, to its trace number; numbers are given in the order
	/// paths are first seen.
	/// </summary>
	private Dictionary<List<int>, int> stackTraces = new Dictionary<List<int>, int>(new WorldSession.StackTraceComparer());
	/// <summary>
	/// Methods are numbered 0, 1, 2 and so on, in the order they first appear in any trace.
	/// </summary>
	private Dictionary<MethodBase, int> stackTraceMethodIndices = new Dictionary<MethodBase, int>();
	private List<int> workingStackTrace = new List<int>(256);
	/// <summary>
	/// Frames from TileWorld.Tick outward are left out, so a trace covers only the path below the
	/// tick.
	/// </summary>
	private MethodBase stopAt = typeof(TileWorld).GetMethod("Tick");
	private int interactionLogCount;

	protected PreBattleScreen introScreen;
	protected float introShownTime;

	public WorldSession () {}

	public virtual IEnumerator OnBeforeWorldViewLoaded () {
		yield break;
	}

	public virtual IEnumerator OnAfterWorldViewLoaded (WorldView worldView) {
		yield break;
	}

	public virtual IEnumerator OnWorldViewArrival (WorldView worldView, SceneFlightPlan flightPlan) {
		yield break;
	}

	public virtual IEnumerator OnWorldViewDepature (WorldView worldView, SceneFlightPlan flightPlan) {
		yield break;
	}

	public virtual void OnEndOfSession () {
		Session.Instance.Scenes.GoToHomeOrLastAttack();
	}

	public virtual bool RecordDeterminismLogs {
		get { return false; }
	}

	/// <summary>
	/// Keeps only logs made inside the engine. A call from outside is dropped, and it is reported
	/// as an error only when this session records determinism logs.
	/// </summary>
	public void RecordLog (string format, params object[] objs) {
		if (World != null && World.WithinEngine) {
			DoRecordLog(format, objs);
		} else if (RecordDeterminismLogs) {
			Logger.Error(ErrorCodes.TileWorldDeterminism, "Trying to record log from outside TileWorld engine.");
		}
	}

	/// <summary>
	/// Consecutive records of the same trace only raise the count; a different trace first flushes
	/// the previous one. For traces 4, 4, 4, 7, the log gets one token for the three 4s, and 7
	/// stays pending until the next flush.
	/// </summary>
	public void RecordStack(int ignoreFrames) {
		int traceIndex = this.GetStackTraceNumber(ignoreFrames + 1);
		if (this.lastTraceIndex == -1) {
			this.lastTraceIndex = traceIndex;
			this.numberOfLastTraceIndex = 1;
			return;
		}
		if (traceIndex == this.lastTraceIndex) {
			this.numberOfLastTraceIndex++;
			return;
		}
		this.FlushLastTraceCount();
		this.lastTraceIndex = traceIndex;
		this.numberOfLastTraceIndex = 1;
	}

	/// <summary>
	/// Writes a space and the pending trace's code, with the count and '!' before the code when the
	/// trace repeated. The first token on a line gets a leading 'S', and needNewline keeps later
	/// tokens on that line until FlushStack ends it.
	/// </summary>
	private void FlushLastTraceCount() {
		if (this.numberOfLastTraceIndex > 0) {
			if (!this.needNewline) {
				this.debugLog.Append('S');
			}
			this.debugLog.Append(' ');
			if (this.numberOfLastTraceIndex >= 2) {
				this.debugLog.Append(this.numberOfLastTraceIndex).Append('!');
			}
			this.debugLog.Append(this.GetShortNumberCode(this.lastTraceIndex));
			this.numberOfLastTraceIndex = 0;
			this.lastTraceIndex = -1;
			this.needNewline = true;
		}
	}

	/// <summary>
	/// Called before each log line is added, so stack tokens never share a line with a log message.
	/// </summary>
	public void FlushStack()
	{
		this.FlushLastTraceCount();
		if (this.needNewline)
		{
			this.debugLog.AppendLine();
			this.needNewline = false;
		}
	}

	/// <summary>
	/// Sorting by number lists the codes in order, so every code used above can be read back as a
	/// method or a call path.
	/// </summary>
	public void LogStackTraces()
	{
		this.FlushStack();
		this.debugLog.AppendLine("TRCEL");
		foreach (KeyValuePair<MethodBase, int> methodEntry in this.stackTraceMethodIndices.OrderBy(st => st.Value))
		{
			this.debugLog.Append(this.GetShortNumberCode(methodEntry.Value)).Append(' ').AppendLine(methodEntry.Key.DeclaringType.Name + " " + methodEntry.Key.ToString());
		}
		this.debugLog.AppendLine("TRCSTK");
		foreach (KeyValuePair<List<int>, int> traceEntry in this.stackTraces.OrderBy(t => t.Value))
		{
			this.debugLog.Append(this.GetShortNumberCode(traceEntry.Value));
			foreach (int methodIndex in traceEntry.Key)
			{
				this.debugLog.Append(' ').Append(this.GetShortNumberCode(methodIndex));
			}
			this.debugLog.AppendLine();
		}
	}

	/// <summary>
	/// Writes i in base 92, most significant digit first, with digit d as character 35 + d. For
	/// 100: 100 % 92 = 8 gives char 43, then 100 / 92 = 1 gives char 36, so the code is char 36
	/// followed by char 43.
	/// </summary>
	private string GetShortNumberCode(int i) {
		string code = string.Empty;
		while (i >= 92) {
			code = (char)(35 + i % 92) + code;
			i /= 92;
		}
		code = (char)(35 + i) + code;
		return code;
	}

	private int GetStackTraceNumber (int ignoreFrames) {
		// Skips the caller's ignoreFrames plus two more frames.
		StackTrace stackTrace = new StackTrace(ignoreFrames + 2);
		this.workingStackTrace.Clear();
		int i;
		for (i = 0; i < stackTrace.FrameCount; i++) {
			StackFrame stackFrame = stackTrace.GetFrame(i);
			MethodBase method = stackFrame.GetMethod();
			if (method == this.stopAt) {
				break;
			}
			int methodIndex;
			if (!this.stackTraceMethodIndices.TryGetValue(method, out methodIndex)) {
				methodIndex = this.stackTraceMethodIndices.Count;
				this.stackTraceMethodIndices[method] = methodIndex;
			}
			this.workingStackTrace.Add(methodIndex);
		}
		int traceIndex;
		if (!this.stackTraces.TryGetValue(this.workingStackTrace, out traceIndex)) {
			traceIndex = this.stackTraces.Count;
			this.stackTraces[this.workingStackTrace] = traceIndex;
			// The stored list is now a dictionary key, so the next trace needs a new list;
			// clearing this one would change the key. A trace that is already known keeps using
			// the same working list.
			this.workingStackTrace = new List<int>();
		}
		return traceIndex;
	}

	/// <summary>
	/// The '#' prefix marks these lines for removal by StripNonDeterministicLog. At most 128 are
	/// written, the 128th followed by a '#capped' line; later calls are ignored. Unlike RecordLog,
	/// this does not require being inside the engine.
	/// </summary>
	public void RecordInteractionLog(string format, params object[] objs) {
		if (this.interactionLogCount < MAX_INTERACTION_LOG_COUNT) {
			this.interactionLogCount++;
			if (World != null) {
				this.DoRecordLog("#" + format + " w" + Mathf.Abs(World.Factory.GetLastWeakIndex()), objs);
			} else {
				this.DoRecordLog("#" + format, objs);
			}
			if (this.interactionLogCount == MAX_INTERACTION_LOG_COUNT) {
				this.DoRecordLog("#capped", new object[0]);
			}
		}
	}

	private void DoRecordLog (string format, params object[] objs) {
		string line = string.Format(format, objs);
		if (World != null) {
			if (World.BattleDirector != null) {
				line += string.Format(" @{0} s{1} i{2} d{3}", World.TickNumber, World.Random.Count, World.Factory.GetLastUniqueIndex(), World.BattleDirector.GetDestructionDonePercent());
			} else {
				line += string.Format(" @{0} s{1} i{2}", World.TickNumber, World.Random.Count, World.Factory.GetLastUniqueIndex());
			}
		}
		if (this.RecordDeterminismLogs) {
			this.FlushStack();
			this.debugLog.AppendLine(line);
		}
		Logger.InfoCh("batval", line);
	}

	public string GetDebugLog () {
		return this.debugLog.ToString();
	}

	public static string StripNonDeterministicLog (string log) {
		// Removes each newline that is followed by '#', together with the rest of that line,
		// leaving every other line as it was.
		return Regex.Replace(log, "\\n#.*", string.Empty);
	}

	/// <summary>
	/// While the intro screen is up, waits until it reports finished or has been destroyed.
	/// </summary>
	protected IEnumerator BeforeBattleViewLoadedTask () {
		Sound.StopMusic();
		if (World.BattleSetup.BattleIntro) {
			introShownTime = Time.realtimeSinceStartup;
			introScreen = PreBattleScreen.Show(World.BattleSetup);
			while (introScreen && !introScreen.Finished) {
				yield return null;
			}
		}
	}

	protected IEnumerator AfterBattleViewLoadedTask (WorldView worldView) {
		if (!World.BattleSetup.BattleIntro) {
			worldView.World.DisplayBridge.SetHud(HudType.BATTLE_HUD, true, false);
			yield return new WaitForSeconds(0.1f);
			// Started on the view and not awaited, so this task ends while the camera sequence is
			// still running.
			worldView.StartCoroutine (BattleIntroSequence(worldView));
		} else {
			World.DisplayBridge.SetHud(HudType.BATTLE_HUD, true, true);
			if (introScreen) {
				float timeSinceIntro = Time.realtimeSinceStartup - introShownTime;
				// Counting starts from when the intro was shown and then adds frame time, so the
				// screen stays up for at least MinimumDisplayTime unless it is skipped. If loading
				// took 3 s of a 5 s minimum, about 2 s more are waited.
				while (!introScreen.Skipped && timeSinceIntro < introScreen.MinimumDisplayTime) {
					timeSinceIntro += Time.deltaTime;
					yield return null;
				}
				introScreen.FadeOut();
			}
			yield return new WaitForSeconds(0.1f);
			worldView.StartCoroutine (BattleIntroSequence(worldView));
		}
	}

	private IEnumerator BattleIntroSequence (WorldView worldView) {
		// Defender castle in center
		// Original zoom, longer but very smooth zoom animation
		TileEntity castle = World.DefensiveOwner.Castle;
		WorldView view = WorldView.Current;
		if (castle != null && view) {
			IsoCamera cam = view.Camera;

			Vector3 pos = castle.CenterPosition;
			if (GameFeatures.Instance.Camera_BattleUseOffsets) {
				// With offsets on, the camera pans to a point set by the offset instead of the
				// castle; width 40 and offset 8 give (32, 8).
				pos = new Vector2(World.Setup.Width - GameFeatures.Instance.Camera_BattleIntroOffsetFromBottom,
				                  GameFeatures.Instance.Camera_BattleIntroOffsetFromBottom);
			}

			// Start and end zoom are fractions of the way from minZoom to maxZoom. The height is
			// set at once and then animated to the end value.
			cam.CameraHeight = Mathf.Lerp (cam.minZoom, cam.maxZoom, GameFeatures.Instance.Camera_BattleIntroStartZoom);
			float targetZoom = Mathf.Lerp(cam.minZoom, cam.maxZoom, GameFeatures.Instance.Camera_BattleIntroEndZoom);

			cam.AnimateCameraHeight (targetZoom, GameFeatures.Instance.Camera_BattleZoomSpeed, null);
			cam.HardPanToPosition (pos.x, pos.y, 0f, (TweenParms)null);
		}
		yield return new WaitForSeconds (1f);

		// Runs one second after the camera moves begin, and also when no castle or view was found.
		World.DisplayBridge.SetHud (HudType.BATTLE_HUD, true, false);
	}

	public virtual void ShowPostBattleScreen () {
		PostBattleManager.Show(World);
	}
}

public abstract class WorldSessionTyped<SetupType> : WorldSession where SetupType : WorldSetup {

	protected WorldSessionTyped () {}

	public SetupType TypedSetup {
		// Throws InvalidCastException when the world's setup is of another type.
		get { return (SetupType)World.Setup; }
	}
}
