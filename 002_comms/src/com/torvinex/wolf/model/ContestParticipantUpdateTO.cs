/*
 * Wraps two optional progress records, ptProgress under key 1 and klProgress under key 2, and
 * moves them to and from the keyed stream. Each one is written only when not null and stays null
 * on the reading side if its key is missing, so callers must check both for null.
 */
using System;
using com.torvinex.wolf.config;
using raksha;

namespace com.torvinex.wolf.model
{
	public class ContestParticipantUpdateTO : RakshaItem {

		// Members
		public PTProgressItemTO ptProgress;
		public WarPlayerProgressTO klProgress;

		public ContestParticipantUpdateTO()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: ptProgress
				case 1: {
					// Read as a whole PTProgressItemTO object using that type's own key numbering.
					this.ptProgress = (PTProgressItemTO)_input.ReadObject(typeof(PTProgressItemTO));
					break;
				}
				// field: klProgress
				case 2: {
					this.klProgress = (WarPlayerProgressTO)_input.ReadObject(typeof(WarPlayerProgressTO));
					break;
				}
				default: {
					// Read the value and do nothing with it.
					_input.Skip();
					break;
				}
			} // switch
		}

		/// <summary>
		/// Either progress value may be null, and each is checked on its own.
		/// </summary>
		public override void Write(ProtoOutput _output)
		{
			if (this.ptProgress != null) {
				_output.Write(1, this.ptProgress);
			}
			if (this.klProgress != null) {
				_output.Write(2, this.klProgress);
			}
		}
	}
}
