using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class FeedbackGroup : RakshaItem {

		// Members
		public FeedbackItem[] feedbacks = new FeedbackItem[0];

		public FeedbackGroup()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: feedbacks
				case 1: {
					this.feedbacks = (FeedbackItem[])_input.ReadObjects(typeof(FeedbackItem));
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
			_output.Write(1, this.feedbacks);
		}
	}
}
