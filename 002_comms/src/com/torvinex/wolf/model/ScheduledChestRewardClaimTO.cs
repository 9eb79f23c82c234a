/*
 * Records an item id with a long claim time as fields 1 and 2. ReadKey skips any other key, so
 * messages with extra fields still read. Write omits an empty id and a zero time.
 */
using System;
using raksha;

namespace com.torvinex.wolf.model
{
	public class ScheduledChestRewardClaimTO : RakshaItem {

		// Members
		public string itemId = "";
		public long lastClaimTime;

		public ScheduledChestRewardClaimTO()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: itemId
				case 1: {
					this.itemId = _input.ReadString();
					break;
				}
				// field: lastClaimTime
				case 2: {
					this.lastClaimTime = _input.ReadLong();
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
			if (!string.IsNullOrEmpty(this.itemId)) {
				_output.Write(1, this.itemId);
			}
			// A zero time is never sent, so on the reading side zero and absent look the same.
			if (this.lastClaimTime != 0) {
				_output.Write(2, this.lastClaimTime);
			}
		}
	}
}
