/*
 * Holds a time-limited bundle offer: the bundle it refers to by string, its live status and start
 * and end times, a purchase limit, an abTestGroup string, per-country states, platform requirement
 * strings, text overrides and two images. ReadKey assigns keys 1 to 14 to these fields and skips
 * any other key, and Write emits each non-default field under the same key. LiveConfig keeps these
 * in an array and finds them by matching id.
 */
using System;
using com.torvinex.wolf.config;
using JsonFx.Json;
using raksha;

namespace com.torvinex.wolf.liveconfig
{
	public class TimeLimitedBundle : RakshaItem {

		// Members
		public string id = "";
		/// <summary>
		/// A string reference to a bundle, not the bundle itself; this class never resolves it.
		/// </summary>
		public string bundle = "";
		public LiveStatus liveStatus;
		public ulong startTime;
		public ulong endTime;
		public int numberOfPurchasesAllowed;
		public string abTestGroup = "";
		/// <summary>
		/// Each CountryState pairs a code with an enabled flag; the array starts empty, and a
		/// repeated key 8 replaces the earlier array rather than appending to it.
		/// </summary>
		public CountryState[] countries = new CountryState[0];
		public string[] platformRequirements = new string[0];
		/// <summary>
		/// The three override strings default to empty, and an empty override is never written, so
		/// empty and missing look the same to a reader.
		/// </summary>
		public string nameOverride = "";
		public string descriptionOverride = "";
		public string hudTextOverride = "";
		public LiveImage bundleDialogImage;
		public LiveImage shopImage;

		public TimeLimitedBundle()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: id
				case 1: {
					this.id = _input.ReadString();
					break;
				}
				// field: bundle
				case 2: {
					this.bundle = _input.ReadString();
					break;
				}
				// field: liveStatus
				case 3: {
					// Cast from int without validation, so a value other than 0 or 1 is kept as it
					// is.
					this.liveStatus = (LiveStatus)_input.ReadInt();
					break;
				}
				// field: startTime
				case 4: {
					this.startTime = _input.ReadUlong();
					break;
				}
				// field: endTime
				case 5: {
					this.endTime = _input.ReadUlong();
					break;
				}
				// field: numberOfPurchasesAllowed
				case 6: {
					this.numberOfPurchasesAllowed = _input.ReadInt();
					break;
				}
				// field: abTestGroup
				case 7: {
					this.abTestGroup = _input.ReadString();
					break;
				}
				// field: countries
				case 8: {
					this.countries = (CountryState[])_input.ReadObjects(typeof(CountryState));
					break;
				}
				// field: platformRequirements
				case 9: {
					this.platformRequirements = _input.ReadStrings();
					break;
				}
				// field: nameOverride
				case 10: {
					this.nameOverride = _input.ReadString();
					break;
				}
				// field: descriptionOverride
				case 11: {
					this.descriptionOverride = _input.ReadString();
					break;
				}
				// field: hudTextOverride
				case 12: {
					this.hudTextOverride = _input.ReadString();
					break;
				}
				// field: bundleDialogImage
				case 13: {
					this.bundleDialogImage = (LiveImage)_input.ReadObject(typeof(LiveImage));
					break;
				}
				// field: shopImage
				case 14: {
					this.shopImage = (LiveImage)_input.ReadObject(typeof(LiveImage));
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
			if (!string.IsNullOrEmpty(this.id)) {
				_output.Write(1, this.id);
			}
			if (!string.IsNullOrEmpty(this.bundle)) {
				_output.Write(2, this.bundle);
			}
			if (this.liveStatus != default(LiveStatus)) {
				_output.Write(3, (int)this.liveStatus);
			}
			if (this.startTime != 0) {
				_output.Write(4, this.startTime);
			}
			if (this.endTime != 0) {
				_output.Write(5, this.endTime);
			}
			if (this.numberOfPurchasesAllowed != 0) {
				_output.Write(6, this.numberOfPurchasesAllowed);
			}
			if (!string.IsNullOrEmpty(this.abTestGroup)) {
				_output.Write(7, this.abTestGroup);
			}
			// Countries and platform requirements are written only when non-empty, so a null array
			// and an empty one both read back as empty.
			if (this.countries != null && this.countries.Length > 0) {
				_output.Write(8, this.countries);
			}
			if (this.platformRequirements != null && this.platformRequirements.Length > 0) {
				_output.Write(9, this.platformRequirements);
			}
			if (!string.IsNullOrEmpty(this.nameOverride)) {
				_output.Write(10, this.nameOverride);
			}
			if (!string.IsNullOrEmpty(this.descriptionOverride)) {
				_output.Write(11, this.descriptionOverride);
			}
			if (!string.IsNullOrEmpty(this.hudTextOverride)) {
				_output.Write(12, this.hudTextOverride);
			}
			// Both images are optional, and each null image is skipped independently.
			if (this.bundleDialogImage != null) {
				_output.Write(13, this.bundleDialogImage);
			}
			if (this.shopImage != null) {
				_output.Write(14, this.shopImage);
			}
		}
	}
}
