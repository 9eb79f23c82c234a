/*
 * A requirement on the device platform, stored as an int under key 3 after RequirementTemplate's
 * fields.
 */
using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class DevicePlatformRequirement : RequirementTemplate {

		// Members
		public DevicePlatform Platform;

		public DevicePlatformRequirement()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: Platform
				case 3: {
					this.Platform = (DevicePlatform)_input.ReadInt();
					break;
				}
				default: {
					base.ReadKey(_key, _input);
					break;
				}
			} // switch
		}

		public override void Write(ProtoOutput _output)
		{
			base.Write(_output);
			// iOS is the default value, so an iOS requirement writes no key 3 and reads back as
			// iOS.
			if (this.Platform != default(DevicePlatform)) {
				_output.Write(3, (int)this.Platform);
			}
		}
	}
}
