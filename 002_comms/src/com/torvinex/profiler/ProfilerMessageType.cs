/*
 * String names for profiler messages: performance test start and end, and load-time samples.
 */
namespace com.torvinex.profiler
{
	public static class ProfilerMessageType
	{
		public const string PERFORMANCE_TEST_STARTED	= "PerformanceTestStarted";
		public const string PERFORMANCE_TEST_ENDED		= "PerformanceTestEnded";
		public const string LOAD_TIME_SAMPLE			= "LoadTimeSample";
	}
}
