/*
 * Base of the reward classes, holding a RewardSourceType on protocol key 2. Subclasses take keys
 * from 3 upward and route unknown keys back here.
 */
using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class BaseReward : DerivedRakshaItem {

		// Members
		public RewardSourceType sourceType;

		public BaseReward()
		{
		}

		public static BaseReward ReadAndCreate(ProtoInput _input) {
			return Create<BaseReward>(_input);
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: sourceType
				case 2: {
					this.sourceType = (RewardSourceType)_input.ReadInt();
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
			base.Write(_output);
			// The default source type is not written, so it reads back as the default.
			if (this.sourceType != default(RewardSourceType)) {
				_output.Write(2, (int)this.sourceType);
			}
		}
	}
}
