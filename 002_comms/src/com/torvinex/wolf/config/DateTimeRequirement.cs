/*
 * A requirement bounded by two unsigned 64-bit times, startTime and endTime, under keys 3 and 4 on
 * top of RequirementTemplate.
 */
using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class DateTimeRequirement : RequirementTemplate {

		// Members
		public ulong startTime;
		public ulong endTime;

		public DateTimeRequirement()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: startTime
				case 3: {
					this.startTime = _input.ReadUlong();
					break;
				}
				// field: endTime
				case 4: {
					this.endTime = _input.ReadUlong();
					break;
				}
				default: {
					base.ReadKey(_key, _input);
					break;
				}
			} // switch
		}

		public override void Write(ProtoOutput _output)
		{
			base.Write(_output);
			// A zero bound is omitted and reads back as 0, so an explicit 0 looks the same as an
			// unset bound.
			if (this.startTime != 0) {
				_output.Write(3, this.startTime);
			}
			if (this.endTime != 0) {
				_output.Write(4, this.endTime);
			}
		}
	}
}
