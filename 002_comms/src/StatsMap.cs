/*
 * Keeps plain stat counters and per-day totals, and converts both to and from a flat StatTO array.
 * PopulateFromTO splits ids at their last '@' into the two maps, and Stats joins them back.
 * IncrementTimeStat and GetStatSum work on the day maps, keyed by Today.
 */
using System.Collections.Generic;
using com.torvinex.wolf.model;

/// <summary>
/// Stat counters by id, with a total per day for each (days counted from the Unix epoch, in
/// server time). A day's total travels as the stat "id@day".
/// </summary>
public class StatsMap
{
	private const char DaySeparator = '@';

	private readonly Dictionary<string, long> stats = new Dictionary<string, long>();

	private readonly Dictionary<string, Dictionary<int, long>> timeStats = new Dictionary<string, Dictionary<int, long>>();

	private static int Today
	{
		// Whole days since the epoch: 172,800,000 ms divided by 86,400,000 gives day 2.
		get { return (int)(ServerTime.Instance.GetCurrentTimeLong() / (24L * 60 * 60 * 1000)); }
	}

	public void PopulateFromTO(StatTO[] tos)
	{
		stats.Clear();
		timeStats.Clear();
		foreach (StatTO to in tos)
		{
			if (to == null || string.IsNullOrEmpty(to.id))
			{
				continue;
			}
			// The last '@' decides, so "a@b@3" is stat "a@b" on day 3. "@3" (split 0) and "a@x"
			// (no number) stay plain stats. tos must not be null.
			int split = to.id.LastIndexOf(DaySeparator);
			int day;
			if (split > 0 && int.TryParse(to.id.Substring(split + 1), out day))
			{
				Days(to.id.Substring(0, split))[day] = to.value;
			}
			else
			{
				stats[to.id] = to.value;
			}
		}
	}

	public StatTO[] Stats()
	{
		List<StatTO> result = new List<StatTO>();
		foreach (KeyValuePair<string, long> stat in stats)
		{
			result.Add(new StatTO { id = stat.Key, value = stat.Value });
		}
		foreach (KeyValuePair<string, Dictionary<int, long>> stat in timeStats)
		{
			foreach (KeyValuePair<int, long> day in stat.Value)
			{
				result.Add(new StatTO { id = stat.Key + DaySeparator + day.Key, value = day.Value });
			}
		}
		return result.ToArray();
	}

	public long GetStat(string statId)
	{
		long value;
		return stats.TryGetValue(statId, out value) ? value : 0L;
	}

	public void SetStat(string statId, long value)
	{
		stats[statId] = value;
	}

	/// <summary>
	/// The day totals of the last days (today included).
	/// </summary>
	public long GetStatSum(string statId, int days)
	{
		Dictionary<int, long> totals;
		if (!timeStats.TryGetValue(statId, out totals))
		{
			return 0L;
		}
		int today = Today;
		long sum = 0L;
		foreach (KeyValuePair<int, long> day in totals)
		{
			// The window is (today - days, today]. With today 100 and days 7, days 94 to 100 are
			// added; days of 0 or less sum to 0.
			if (day.Key > today - days && day.Key <= today)
			{
				sum += day.Value;
			}
		}
		return sum;
	}

	/// <summary>
	/// Adds to today's total.
	/// </summary>
	public void IncrementTimeStat(string statId, long value)
	{
		Dictionary<int, long> totals = Days(statId);
		long total;
		totals.TryGetValue(Today, out total);
		totals[Today] = total + value;
	}

	private Dictionary<int, long> Days(string statId)
	{
		Dictionary<int, long> totals;
		// Created on first use, so callers always get a map to write into.
		if (!timeStats.TryGetValue(statId, out totals))
		{
			totals = new Dictionary<int, long>();
			timeStats[statId] = totals;
		}
		return totals;
	}
}
