/*
 * Holds a confirmed time and a dismissed time as longs, plus a client version string, under keys 1
 * to 3. ReadKey stores whichever keys arrive. Write drops zero times and null or empty strings.
 */
using System;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class ReqUpdateRateGame : RakshaItem {

		// Members
		public long rateGameConfirmedTime;
		public long rateGameDismissedTime;
		public string rateGameClientVersion = "";

		public ReqUpdateRateGame()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: rateGameConfirmedTime
				case 1: {
					this.rateGameConfirmedTime = _input.ReadLong();
					break;
				}
				// field: rateGameDismissedTime
				case 2: {
					this.rateGameDismissedTime = _input.ReadLong();
					break;
				}
				// field: rateGameClientVersion
				case 3: {
					// The "" initializer is replaced only when key 3 is present.
					this.rateGameClientVersion = _input.ReadString();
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
			// Each time is written on its own, so a message may carry one, both or neither.
			if (this.rateGameConfirmedTime != 0) {
				_output.Write(1, this.rateGameConfirmedTime);
			}
			if (this.rateGameDismissedTime != 0) {
				_output.Write(2, this.rateGameDismissedTime);
			}
			if (!string.IsNullOrEmpty(this.rateGameClientVersion)) {
				_output.Write(3, this.rateGameClientVersion);
			}
		}
	}
}
