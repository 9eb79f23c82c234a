/*
 * Requests activating a combiner, identified by combinerId, at activationTime for the given
 * Resource cost, under keys 1 to 3.
 */
using System;
using com.torvinex.wolf.config;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class ReqActivateCombinerLab : RakshaItem {

		// Members
		public string combinerId = "";
		public long activationTime;
		public Resource cost;

		public ReqActivateCombinerLab()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: combinerId
				case 1: {
					this.combinerId = _input.ReadString();
					break;
				}
				// field: activationTime
				case 2: {
					this.activationTime = _input.ReadLong();
					break;
				}
				// field: cost
				case 3: {
					// The whole Resource is read as one nested object under key 3.
					this.cost = (Resource)_input.ReadObject(typeof(Resource));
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
			if (!string.IsNullOrEmpty(this.combinerId)) {
				_output.Write(1, this.combinerId);
			}
			if (this.activationTime != 0) {
				_output.Write(2, this.activationTime);
			}
			// A null cost is not written and stays null when read, so a reader gets null rather
			// than an empty Resource.
			if (this.cost != null) {
				_output.Write(3, this.cost);
			}
		}
	}
}
