/*
 * A requirement carrying a list of CountryState entries from the liveconfig namespace under key 3,
 * on top of RequirementTemplate's fields.
 */
using System;
using raksha;
using com.torvinex.wolf.liveconfig;

namespace com.torvinex.wolf.config
{
	public class CountryRequirement : RequirementTemplate {

		// Members
		public CountryState[] countryStates = new CountryState[0];

		public CountryRequirement()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: countryStates
				case 3: {
					this.countryStates = (CountryState[])_input.ReadObjects(typeof(CountryState));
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
			// The array is passed to the output even when empty, after the base fields.
			_output.Write(3, this.countryStates);
		}
	}
}
