/*
 * Marks a player, identified by clide, as online at a timestamp, under keys 1 and 2.
 */
using System;
using com.torvinex.wolf.config;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class PlayerOnlineTO : RakshaItem {

		// Members
		public string clide = "";
		public long timestamp;

		public PlayerOnlineTO()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: clide
				case 1: {
					this.clide = _input.ReadString();
					break;
				}
				// field: timestamp
				case 2: {
					this.timestamp = _input.ReadLong();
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
			// An empty clide and a zero timestamp are both left out, so a reader receiving neither
			// sees an empty string and 0.
			if (!string.IsNullOrEmpty(this.clide)) {
				_output.Write(1, this.clide);
			}
			if (this.timestamp != 0) {
				_output.Write(2, this.timestamp);
			}
		}
	}
}
