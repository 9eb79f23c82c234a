using System;
using System.Diagnostics;

/// <summary>
/// One memory figure, in megabytes: its latest sample and the largest seen.
/// </summary>
public abstract class MemoryRecorder
{
	public abstract string ShortKey { get; }

	public float Current { get; private set; }

	public float Max { get; private set; }

	protected abstract long SampleBytes();

	public void Capture()
	{
		Current = SampleBytes() / (1024f * 1024f);
		Max = Math.Max(Max, Current);
	}
}

/// <summary>
/// Memory in use on the managed heap.
/// </summary>
public class HeapUsedRecorder : MemoryRecorder
{
	public override string ShortKey
	{
		get { return "heap"; }
	}

	protected override long SampleBytes()
	{
		return GC.GetGCMemoryInfo().HeapSizeBytes - GC.GetGCMemoryInfo().FragmentedBytes;
	}
}

/// <summary>
/// Memory the process holds from the system.
/// </summary>
public class TotalReservedRecorder : MemoryRecorder
{
	public override string ShortKey
	{
		get { return "res"; }
	}

	protected override long SampleBytes()
	{
		using (Process process = Process.GetCurrentProcess())
		{
			return process.WorkingSet64;
		}
	}
}

/// <summary>
/// Managed objects alive.
/// </summary>
public class MonoHeapUsedRecorder : MemoryRecorder
{
	public override string ShortKey
	{
		get { return "mono"; }
	}

	protected override long SampleBytes()
	{
		return GC.GetTotalMemory(false);
	}
}

/// <summary>
/// The size the managed heap has grown to.
/// </summary>
public class MonoHeapSizeRecorder : MemoryRecorder
{
	public override string ShortKey
	{
		get { return "monoSize"; }
	}

	protected override long SampleBytes()
	{
		return GC.GetGCMemoryInfo().HeapSizeBytes;
	}
}
