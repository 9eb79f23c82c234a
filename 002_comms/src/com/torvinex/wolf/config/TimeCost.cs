using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class TimeCost : RakshaItem {

		// Members
		public int seconds;
		public int cost;

		public TimeCost()
		{
		}

		/// <summary>
		/// The premium cost to skip the given time, read from the config's time cost table.
		/// </summary>
		public static int GetCostForTime(TimeSpan time)
		{
			return Config.Shared == null ? 0 : GetCost(Config.Shared.timeCosts, time);
		}

		/// <summary>
		/// The cost to skip a troop's return time, read from the config's return time cost table.
		/// </summary>
		public static int GetCostForReturnTime(TimeSpan time)
		{
			return Config.Shared == null ? 0 : GetCost(Config.Shared.returnTimeCosts, time);
		}

		/// <summary>
		/// Interpolates between the table's points, which are in rising order of seconds, and
		/// rounds up. Before the first point the cost grows from nothing; past the last point it
		/// grows at the last point's rate. No time, or an empty table, costs nothing.
		/// </summary>
		private static int GetCost(TimeCost[] table, TimeSpan time)
		{
			double seconds = time.TotalSeconds;
			if (seconds <= 0 || table == null || table.Length == 0)
			{
				return 0;
			}
			double fromSeconds = 0;
			double fromCost = 0;
			foreach (var point in table)
			{
				if (seconds <= point.seconds)
				{
					double span = point.seconds - fromSeconds;
					double cost = span <= 0 ? point.cost : fromCost + (point.cost - fromCost) * (seconds - fromSeconds) / span;
					return (int)Math.Ceiling(cost);
				}
				fromSeconds = point.seconds;
				fromCost = point.cost;
			}
			return fromSeconds <= 0 ? (int)Math.Ceiling(fromCost) : (int)Math.Ceiling(fromCost * seconds / fromSeconds);
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: seconds
				case 1: {
					this.seconds = _input.ReadInt();
					break;
				}
				// field: cost
				case 2: {
					this.cost = _input.ReadInt();
					break;
				}
				default: {
					// Read the value and do nothing with it.
					_input.Skip();
					break;
				}
			} // switch
		}

		public override void Write(ProtoOutput _output)
		{
			if (this.seconds != 0) {
				_output.Write(1, this.seconds);
			}
			if (this.cost != 0) {
				_output.Write(2, this.cost);
			}
		}
	}
}
