/*
 * Records raided amounts of one resource type, split into a mine amount and a storage amount.
 */
using System;
using com.torvinex.wolf.config;
using raksha;

namespace com.torvinex.wolf.model
{
	public class RaidedResourceTO : RakshaItem {

		// Members
		public ResourceType type;
		public int mineAmount;
		public int storageAmount;

		public RaidedResourceTO()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: type
				case 1: {
					this.type = (ResourceType)_input.ReadInt();
					break;
				}
				// field: mineAmount
				case 2: {
					this.mineAmount = _input.ReadInt();
					break;
				}
				// field: storageAmount
				case 3: {
					this.storageAmount = _input.ReadInt();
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
			// Whichever ResourceType member has value 0 is never written. The reader leaves type
			// at that default, so the round trip still holds.
			if (this.type != default(ResourceType)) {
				_output.Write(1, (int)this.type);
			}
			if (this.mineAmount != 0) {
				_output.Write(2, this.mineAmount);
			}
			if (this.storageAmount != 0) {
				// Zero amounts are skipped and read back as 0. Negative amounts are non-zero and
				// are sent.
				_output.Write(3, this.storageAmount);
			}
		}
	}
}
