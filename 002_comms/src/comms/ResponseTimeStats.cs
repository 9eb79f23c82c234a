/*
 * Shared, single-instance holder for the last recorded response time. GetAndResetResponseTime
 * returns the value and sets it back to 0.
 */
using UnityEngine;

namespace comms
{
	public class ResponseTimeStats
	{
		private long responseTime = 0;
		static private ResponseTimeStats responseTimeStats = new ResponseTimeStats();

		public static ResponseTimeStats Instance()
		{
			return responseTimeStats;
		}
		
		public void RecordResponseTime(long responseTime)
		{
			this.responseTime = responseTime;
		}
		
		public long GetAndResetResponseTime()
		{
			long lastTime = responseTime;
			// A later read with no new record in between returns 0.
			responseTime = 0;
			return lastTime;
		}
	}
}
