using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class BuildingCharge : RakshaItem {

		// Members
		public int durationSeconds;
		public Resource[] costs = new Resource[0];

		public BuildingCharge()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: durationSeconds
				case 1: {
					this.durationSeconds = _input.ReadInt();
					break;
				}
				// field: costs
				case 2: {
					this.costs = (Resource[])_input.ReadObjects(typeof(Resource));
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
			if (this.durationSeconds != 0) {
				_output.Write(1, this.durationSeconds);
			}
			_output.Write(2, this.costs);
		}
	}
}
