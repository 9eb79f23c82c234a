/*
 * Carries an array of RoosterDataTO entries under key 1. The array is read whole through
 * ReadObjects and written only when it is non-empty.
 */
using System;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class ReqUpdateRoosters : RakshaItem {

		// Members
		public RoosterDataTO[] roosters = new RoosterDataTO[0];

		public ReqUpdateRoosters()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: roosters
				case 1: {
					// The assignment replaces whatever array was held before, including the empty
					// initializer.
					this.roosters = (RoosterDataTO[])_input.ReadObjects(typeof(RoosterDataTO));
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
			// A null array writes nothing, the same as an empty one.
			if (this.roosters != null && this.roosters.Length > 0) {
				_output.Write(1, this.roosters);
			}
		}
	}
}
