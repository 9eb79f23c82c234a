/*
 * Holds the troops and chosen boost and combiner template for a battle about to start, and moves
 * them to and from the keyed stream. ReadKey and Write share the key numbers 1 to 3. Write leaves
 * out an empty troop array and empty strings, which then read back as their starting values.
 */
using System;
using raksha;

namespace com.torvinex.wolf.model
{
	public class BattleSetupTO : RakshaItem {

		// Members
		public BattleTroopTO[] troops = new BattleTroopTO[0];
		public string selectedBattleBoostId = "";
		public string selectedCombinerLevelTemplateId = "";

		public BattleSetupTO()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: troops
				case 1: {
					// Each element is read as a BattleTroopTO, using that type's own ReadKey.
					this.troops = (BattleTroopTO[])_input.ReadObjects(typeof(BattleTroopTO));
					break;
				}
				// field: selectedBattleBoostId
				case 2: {
					this.selectedBattleBoostId = _input.ReadString();
					break;
				}
				// field: selectedCombinerLevelTemplateId
				case 3: {
					this.selectedCombinerLevelTemplateId = _input.ReadString();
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
			// A null troops array is not written, so the reader gets the empty array it starts
			// with.
			if (this.troops != null && this.troops.Length > 0) {
				_output.Write(1, this.troops);
			}
			if (!string.IsNullOrEmpty(this.selectedBattleBoostId)) {
				_output.Write(2, this.selectedBattleBoostId);
			}
			if (!string.IsNullOrEmpty(this.selectedCombinerLevelTemplateId)) {
				_output.Write(3, this.selectedCombinerLevelTemplateId);
			}
		}
	}
}
