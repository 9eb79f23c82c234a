/*
 * Holds the resource costs and the duration for a combiner activation. It reads and writes them in
 * the keyed raksha format: key 1 for costs and key 2 for the duration.
 */
using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class CombinerActivationTemplate : RakshaItem {

		// Members
		public Resource[] costs = new Resource[0];
		public int durationInSeconds;

		public CombinerActivationTemplate()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: costs
				case 1: {
					this.costs = (Resource[])_input.ReadObjects(typeof(Resource));
					break;
				}
				// field: durationInSeconds
				case 2: {
					this.durationInSeconds = _input.ReadInt();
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
			_output.Write(1, this.costs);
			// A zero duration is left out, and a reader that never sees key 2 keeps the default of
			// 0.
			if (this.durationInSeconds != 0) {
				_output.Write(2, this.durationInSeconds);
			}
		}
	}
}
