/*
 * Root config database holding a version string and optional feature flags. GetVersion and
 * SetVersion expose the version to RakshaDatabase, and ReadKey and Write map the two fields to
 * keys 1 and 2.
 */
using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class WolfConfig : RakshaDatabase {

		// Members
		public string version = "";
		public FeatureFlags featureFlags;

		public WolfConfig()
		{
		}

		public override string GetVersion()
		{
			return version;
		}

		public override void SetVersion(string ver)
		{
			version = ver;
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: version
				case 1: {
					this.version = _input.ReadString();
					break;
				}
				// field: featureFlags
				case 2: {
					this.featureFlags = (FeatureFlags)_input.ReadObject(typeof(FeatureFlags));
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
			if (!string.IsNullOrEmpty(this.version)) {
				_output.Write(1, this.version);
			}
			// A null featureFlags is not written, so after reading it stays null and callers must
			// check for that.
			if (this.featureFlags != null) {
				_output.Write(2, this.featureFlags);
			}
		}
	}
}
