using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class TimedPath : RakshaItem {

		// Members
		public TimedPosition[] positions = new TimedPosition[0];

		public TimedPath()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: positions
				case 1: {
					this.positions = (TimedPosition[])_input.ReadObjects(typeof(TimedPosition));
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
			_output.Write(1, this.positions);
		}
	}
}
