/*
 * Carries an array of WarNodeTO nodes as field 1. A read replaces the array, and Write leaves out
 * a null or empty one, which then reads back as the empty initial array.
 */
using System;
using raksha;

namespace com.torvinex.wolf.model
{
	public class WarProgressItemTO : RakshaItem {

		// Members
		public WarNodeTO[] nodes = new WarNodeTO[0];

		public WarProgressItemTO()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: nodes
				case 1: {
					this.nodes = (WarNodeTO[])_input.ReadObjects(typeof(WarNodeTO));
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
			if (this.nodes != null && this.nodes.Length > 0) {
				_output.Write(1, this.nodes);
			}
		}
	}
}
