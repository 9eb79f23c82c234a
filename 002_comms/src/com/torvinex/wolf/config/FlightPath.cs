using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class FlightPath : DerivedRakshaItem {

		// Members

		public FlightPath()
		{
		}

		public static FlightPath ReadAndCreate(ProtoInput _input) {
			return Create<FlightPath>(_input);
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				default: {
					// Read the value and do nothing with it.
					_input.Skip();
					break;
				}
			} // switch
		}

		public override void Write(ProtoOutput _output)
		{
			base.Write(_output);
		}
	}
}
