/*
 * Builds a name from a start syllable, sometimes a middle one, and an end syllable, then adds a
 * number unless told not to, e.g. "Kal" + "in" + "dor" + 42 gives "Kalindor42". It draws from
 * Unity's shared Random state.
 */
using UnityEngine;

/// <summary>
/// Random player names made of two or three syllables, optionally followed by a number.
/// </summary>
public static class NameGen
{
	private static readonly string[] Starts = { "Ar", "Bel", "Cor", "Dra", "El", "Fen", "Gor", "Hal", "Ix", "Jor", "Kal", "Lor", "Mor", "Nar", "Or", "Pyr", "Quen", "Ral", "Sar", "Tor", "Ul", "Vor", "Wen", "Zan" };
	private static readonly string[] Middles = { "a", "e", "i", "o", "u", "an", "el", "in", "or", "ur" };
	private static readonly string[] Ends = { "dor", "ric", "mir", "gar", "wyn", "las", "th", "vek", "ra", "nis", "tus", "lon" };

	public static string MakeName(bool withNumber = true)
	{
		string name = Pick(Starts);
		// The integer Random.Range excludes its upper bound. This gives 0 or 1 here, so the middle
		// syllable is added half the time, and 10 to 99 for the number below.
		if (Random.Range(0, 2) == 0)
		{
			name += Pick(Middles);
		}
		name += Pick(Ends);
		if (withNumber)
		{
			name += Random.Range(10, 100);
		}
		return name;
	}

	private static string Pick(string[] parts)
	{
		return parts[Random.Range(0, parts.Length)];
	}
}
