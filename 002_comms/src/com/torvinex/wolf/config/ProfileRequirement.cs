/*
 * A requirement on a player's profile: three BooleanOrDontCare conditions for name, flag and
 * alliance, and a registration age window, under keys 3 to 6 after the base id.
 */
using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class ProfileRequirement : RequirementTemplate {

		// Members
		public BooleanOrDontCare hasName;
		public BooleanOrDontCare hasFlag;
		public BooleanOrDontCare hasAlliance;
		public RegistrationAge registered;

		public ProfileRequirement()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: hasName
				case 3: {
					this.hasName = (BooleanOrDontCare)_input.ReadInt();
					break;
				}
				// field: hasFlag
				case 4: {
					this.hasFlag = (BooleanOrDontCare)_input.ReadInt();
					break;
				}
				// field: hasAlliance
				case 5: {
					this.hasAlliance = (BooleanOrDontCare)_input.ReadInt();
					break;
				}
				// field: registered
				case 6: {
					this.registered = (RegistrationAge)_input.ReadObject(typeof(RegistrationAge));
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
			// Each condition is written only when it differs from the enum default, so a missing
			// key reads back as that default.
			if (this.hasName != default(BooleanOrDontCare)) {
				_output.Write(3, (int)this.hasName);
			}
			if (this.hasFlag != default(BooleanOrDontCare)) {
				_output.Write(4, (int)this.hasFlag);
			}
			if (this.hasAlliance != default(BooleanOrDontCare)) {
				_output.Write(5, (int)this.hasAlliance);
			}
			// registered is a RegistrationAge object nested as a whole; null leaves key 6 out and
			// reads back as null.
			if (this.registered != null) {
				_output.Write(6, this.registered);
			}
		}
	}
}
