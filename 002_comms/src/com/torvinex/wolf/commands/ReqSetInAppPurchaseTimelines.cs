/*
 * Carries a TimelineStatusTO array as field 1.
 */
using System;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class ReqSetInAppPurchaseTimelines : RakshaItem {

		// Members
		public TimelineStatusTO[] statuses = new TimelineStatusTO[0];

		public ReqSetInAppPurchaseTimelines()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: statuses
				case 1: {
					// The decoded array replaces statuses wholesale, with no element factory
					// passed.
					this.statuses = (TimelineStatusTO[])_input.ReadObjects(typeof(TimelineStatusTO));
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
			// Null or empty statuses write nothing, and the reader keeps its empty initializer
			// array.
			if (this.statuses != null && this.statuses.Length > 0) {
				_output.Write(1, this.statuses);
			}
		}
	}
}
