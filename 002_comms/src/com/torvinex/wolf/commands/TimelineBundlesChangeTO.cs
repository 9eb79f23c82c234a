/*
 * Wraps one TimelineStatusesTO under key 1. ReadKey replaces it only when key 1 arrives, and Write
 * sends it whenever it is non-null, even if its own statuses array is empty; a missing key leaves
 * it null.
 */
using System;
using com.torvinex.wolf.config;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class TimelineBundlesChangeTO : RakshaItem {

		// Members
		public TimelineStatusesTO timelineStatuses;

		public TimelineBundlesChangeTO()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: timelineStatuses
				case 1: {
					this.timelineStatuses = (TimelineStatusesTO)_input.ReadObject(typeof(TimelineStatusesTO));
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
			if (this.timelineStatuses != null) {
				_output.Write(1, this.timelineStatuses);
			}
		}
	}
}
