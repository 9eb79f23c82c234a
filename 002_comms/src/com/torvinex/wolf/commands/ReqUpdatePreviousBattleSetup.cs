/*
 * Carries an array of BattleSetupTO squad selections under key 1. The array is read as one object
 * list and written only when it holds at least one element.
 */
using System;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class ReqUpdatePreviousBattleSetup : RakshaItem {

		// Members
		public BattleSetupTO[] squadSelections = new BattleSetupTO[0];

		public ReqUpdatePreviousBattleSetup()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: squadSelections
				case 1: {
					this.squadSelections = (BattleSetupTO[])_input.ReadObjects(typeof(BattleSetupTO));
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
			// A null array and an empty one are treated alike and both produce no output. A reader
			// then keeps the empty initializer, not null.
			if (this.squadSelections != null && this.squadSelections.Length > 0) {
				_output.Write(1, this.squadSelections);
			}
		}
	}
}
