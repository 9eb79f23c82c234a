/*
 * Pairs a duration in seconds with a list of resource costs.
 */
using System;
using raksha;
using System.Collections.Generic;

namespace com.torvinex.wolf.config
{
	public class BuildingCharge : RakshaItem {

		// Members
		public int durationSeconds;
		/// <summary>
		/// Array fields elsewhere are read in one call, but here each key-2 entry on input is
		/// appended, so repeated entries build up in order. Write mirrors this by emitting one
		/// key-2 entry per item.
		/// </summary>
		public List<Resource> costs = new List<Resource>();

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
					this.costs.Add((Resource)_input.ReadObject(typeof(Resource)));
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
			foreach (var _item in this.costs) {
				_output.Write(2, _item);
			}
		}
	}
}
