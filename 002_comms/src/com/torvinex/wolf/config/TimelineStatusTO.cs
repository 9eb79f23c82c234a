/*
 * Carries the state of one timeline step: which timeline and step, its Status, and when the step
 * started. ReadKey and Write map these to keys 1–4, leaving out empty strings, Idle and a zero
 * start time.
 */
using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class TimelineStatusTO : RakshaItem {

		// Members
		public string timelineId = "";
		public string timelineStepId = "";
		public Status status;
		public long stepStartTime;

		public enum Status
		{
			Idle = 0,
			Countdown = 1,
			InProgress = 2,
			Cooldown = 3,
			Claimed = 4,
			/// <summary>
			/// The last three names are aliases with the same values as InProgress, Countdown and
			/// Cooldown, so they compare equal to those members.
			/// </summary>
			IN_PROGRESS = InProgress,
			WaitingForStart = Countdown,
			WaitingForExpire = Cooldown
		}

		public TimelineStatusTO()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: timelineId
				case 1: {
					this.timelineId = _input.ReadString();
					break;
				}
				// field: timelineStepId
				case 2: {
					this.timelineStepId = _input.ReadString();
					break;
				}
				// field: status
				case 3: {
					// Any int is cast to Status without a range check.
					this.status = (Status)_input.ReadInt();
					break;
				}
				// field: stepStartTime
				case 4: {
					this.stepStartTime = _input.ReadLong();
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
			if (!string.IsNullOrEmpty(this.timelineId)) {
				_output.Write(1, this.timelineId);
			}
			if (!string.IsNullOrEmpty(this.timelineStepId)) {
				_output.Write(2, this.timelineStepId);
			}
			if (this.status != default(Status)) {
				_output.Write(3, (int)this.status);
			}
			if (this.stepStartTime != 0) {
				_output.Write(4, this.stepStartTime);
			}
		}
	}
}
