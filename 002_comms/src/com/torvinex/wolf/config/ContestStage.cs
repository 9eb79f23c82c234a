/*
 * One stage of a contest: its id, a ContestStageType, an honour adjustment and a duration in
 * seconds, read and written under keys 1 to 4. ContestTemplate holds these in its stages array.
 */
using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class ContestStage : RakshaItem {

		// Members
		public string id = "";
		public ContestStageType type;
		public int postHonourAdjust;
		public int durationSeconds;

		public ContestStage()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: id
				case 1: {
					this.id = _input.ReadString();
					break;
				}
				// field: type
				case 2: {
					this.type = (ContestStageType)_input.ReadInt();
					break;
				}
				// field: postHonourAdjust
				case 3: {
					this.postHonourAdjust = _input.ReadInt();
					break;
				}
				// field: durationSeconds
				case 4: {
					this.durationSeconds = _input.ReadInt();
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
		/// Default values are skipped. NONE is the stage type's zero value, so a NONE stage writes
		/// no key 2 and reads back as NONE.
		/// </summary>
		public override void Write(ProtoOutput _output)
		{
			if (!string.IsNullOrEmpty(this.id)) {
				_output.Write(1, this.id);
			}
			if (this.type != default(ContestStageType)) {
				_output.Write(2, (int)this.type);
			}
			if (this.postHonourAdjust != 0) {
				_output.Write(3, this.postHonourAdjust);
			}
			if (this.durationSeconds != 0) {
				_output.Write(4, this.durationSeconds);
			}
		}
	}
}
