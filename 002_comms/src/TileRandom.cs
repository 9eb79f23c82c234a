using System;
using com.torvinex.wolf.config;

/// <summary>
/// The world's random source. Every draw advances State and Count, so two worlds started from the
/// same seed and fed the same inputs draw the same numbers in the same order.
/// </summary>
public class TileRandom
{
	private int[] state = new int[4];

	/// <summary>
	/// Draws are counted so determinism logs can tell where two runs parted.
	/// </summary>
	public int Count { get; private set; }

	/// <summary>
	/// Cleared while random use would break determinism; a draw then is reported as an error, but
	/// still answered.
	/// </summary>
	public bool Allowed = true;

	public TileRandom(int seed)
	{
		// Spreads the seed over the four words; no word may start as zero together with the others.
		uint s = (uint)seed;
		for (int i = 0; i < 4; i++)
		{
			s = s * 1664525u + 1013904223u;
			state[i] = (int)(s ^ (s >> 16));
		}
		if (state[0] == 0 && state[1] == 0 && state[2] == 0 && state[3] == 0)
		{
			state[0] = 1;
		}
	}

	/// <summary>
	/// A copy, so saving the state and drawing on does not change the saved one.
	/// </summary>
	public int[] State
	{
		get { return (int[])state.Clone(); }
		set { state = (int[])value.Clone(); }
	}

	public void SetDebugCount(int count)
	{
		Count = count;
	}

	/// <summary>
	/// Xorshift128 step; integer only, so it gives the same sequence on every platform.
	/// </summary>
	private uint Next()
	{
		if (!Allowed)
		{
			Logger.ErrorCh(LogChannels.TileWorld, ErrorCodes.TileWorld, "Random drawn while not allowed, draw " + Count);
		}
		Count++;
		uint t = (uint)state[0];
		uint s = (uint)state[3];
		state[0] = state[1];
		state[1] = state[2];
		state[2] = (int)s;
		t ^= t << 11;
		t ^= t >> 8;
		state[3] = (int)(t ^ s ^ (s >> 19));
		return (uint)state[3];
	}

	/// <summary>
	/// A value in [0, 1) with 24 bits, exact in a float.
	/// </summary>
	private float NextUnit()
	{
		return (Next() >> 8) * (1f / 16777216f);
	}

	public float Range(float min, float max)
	{
		return min + (max - min) * NextUnit();
	}

	/// <summary>
	/// Max is exclusive; an empty range gives min.
	/// </summary>
	public int Range(int min, int max)
	{
		if (max <= min)
		{
			Next();
			return min;
		}
		return min + (int)(Next() % (uint)(max - min));
	}

	/// <summary>
	/// A chance of 0 or less never hits and 1 or more always does; both still draw, so the
	/// sequence does not depend on the chance.
	/// </summary>
	public bool Chance(float chance)
	{
		return NextUnit() < chance;
	}

	public float GetValue(FloatRange range)
	{
		if (range == null)
		{
			return 0f;
		}
		if (range.max <= range.min)
		{
			return range.min;
		}
		return Range(range.min, range.max);
	}
}
