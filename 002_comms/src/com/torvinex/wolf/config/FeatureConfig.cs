/*
 * Carries eight feature switches, each a BooleanOrDontCare stored on the wire as an int under keys
 * 1 to 8. ReadKey casts the int straight to the enum and Write casts it back, leaving out any
 * switch that still holds the enum's default.
 */
using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class FeatureConfig : RakshaItem {

		// Members
		public BooleanOrDontCare disableIAPs;
		public BooleanOrDontCare bundleTimelines;
		public BooleanOrDontCare notificationPrefs;
		public BooleanOrDontCare googlePlayLoginAndroid;
		public BooleanOrDontCare facebookLoginAndroid;
		public BooleanOrDontCare battleCameraTracking;
		public BooleanOrDontCare restoreOngoingBattle;
		public BooleanOrDontCare eliteMode;

		/// <summary>
		/// The constructor sets nothing, so every switch starts at default(BooleanOrDontCare), the
		/// enum value 0.
		/// </summary>
		public FeatureConfig()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: disableIAPs
				case 1: {
					// The cast does not check the int against the enum's named members. An unknown
					// number is stored as it is rather than rejected.
					this.disableIAPs = (BooleanOrDontCare)_input.ReadInt();
					break;
				}
				// field: bundleTimelines
				case 2: {
					this.bundleTimelines = (BooleanOrDontCare)_input.ReadInt();
					break;
				}
				// field: notificationPrefs
				case 3: {
					this.notificationPrefs = (BooleanOrDontCare)_input.ReadInt();
					break;
				}
				// field: googlePlayLoginAndroid
				case 4: {
					this.googlePlayLoginAndroid = (BooleanOrDontCare)_input.ReadInt();
					break;
				}
				// field: facebookLoginAndroid
				case 5: {
					this.facebookLoginAndroid = (BooleanOrDontCare)_input.ReadInt();
					break;
				}
				// field: battleCameraTracking
				case 6: {
					this.battleCameraTracking = (BooleanOrDontCare)_input.ReadInt();
					break;
				}
				// field: restoreOngoingBattle
				case 7: {
					this.restoreOngoingBattle = (BooleanOrDontCare)_input.ReadInt();
					break;
				}
				// field: eliteMode
				case 8: {
					this.eliteMode = (BooleanOrDontCare)_input.ReadInt();
					break;
				}
				// Keys above 8 are skipped, so data that carries more switches than this class
				// knows still loads.
				default: {
					// Read the value and do nothing with it.
					_input.Skip();
					break;
				}
			} // switch
		}

		public override void Write(ProtoOutput _output)
		{
			// A switch equal to the default is not written, so after a round trip it cannot be
			// told apart from one never set. For example, eliteMode at 0 produces no key 8, and
			// reading gives 0 again.
			if (this.disableIAPs != default(BooleanOrDontCare)) {
				_output.Write(1, (int)this.disableIAPs);
			}
			if (this.bundleTimelines != default(BooleanOrDontCare)) {
				_output.Write(2, (int)this.bundleTimelines);
			}
			if (this.notificationPrefs != default(BooleanOrDontCare)) {
				_output.Write(3, (int)this.notificationPrefs);
			}
			if (this.googlePlayLoginAndroid != default(BooleanOrDontCare)) {
				_output.Write(4, (int)this.googlePlayLoginAndroid);
			}
			if (this.facebookLoginAndroid != default(BooleanOrDontCare)) {
				_output.Write(5, (int)this.facebookLoginAndroid);
			}
			if (this.battleCameraTracking != default(BooleanOrDontCare)) {
				_output.Write(6, (int)this.battleCameraTracking);
			}
			if (this.restoreOngoingBattle != default(BooleanOrDontCare)) {
				_output.Write(7, (int)this.restoreOngoingBattle);
			}
			if (this.eliteMode != default(BooleanOrDontCare)) {
				_output.Write(8, (int)this.eliteMode);
			}
		}
	}
}
