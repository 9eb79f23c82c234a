using System.Collections.Generic;
using UnityEngine;

namespace com.torvinex.profiler
{
	/// <summary>
	/// Times named loads: a record starts, and when it ends its duration goes to analytics.
	/// </summary>
	public static class LoadTimeProfiler
	{
		private static Dictionary<string, float> startTimes = new Dictionary<string, float>();

		public static void StartAnalyticRecord(string name)
		{
			startTimes[name] = Time.realtimeSinceStartup;
		}

		/// <summary>
		/// A record that was never started is ignored.
		/// </summary>
		public static void EndAnalyticRecord(string name)
		{
			float start;
			if (!startTimes.TryGetValue(name, out start))
			{
				return;
			}
			startTimes.Remove(name);
			float seconds = Time.realtimeSinceStartup - start;
			Logger.InfoCh(Ch.Load, "Load time", name, seconds);
			Analytics.TrackEvent("load.time", new Dictionary<string, string> {
				{ "name", name },
				{ "seconds", seconds.ToString("0.000") },
			});
		}
	}
}
