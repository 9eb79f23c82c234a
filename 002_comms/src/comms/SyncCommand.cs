using System;
using comms;
using com.torvinex.wolf.model;
using com.torvinex.wolf.commands;
using UnityEngine;

namespace comms
{
	public class SyncCommand : WolfServiceCommand
	{
		/**
		 * check if there is a tutorial override in .ini
		 */
		public int overrideTutorialGroup;

		/**
		 * android kochava tracking id for publisher networks
		 */
		public string androidTrackingId;

		public SyncCommand() : base()
		{
			
		}

		protected override void Execute(WolfServiceReq req)
		{
			AdsTrackingId trackingId = CreateAdsTrackingId();
			req.reqSync = new ReqSync()
			{
				overrideTutorialGroup = overrideTutorialGroup,
				countryCode = GetCountryCode2LetterIso3166()		// needed for server analytics
			};
			// With an empty id, trackingId is left off the request.
			if (trackingId.id != string.Empty)
			{
				Logger.DebugCh("analytics", "Kochava trackingId " + trackingId.id);
				req.reqSync.trackingId = trackingId;
			}
		}

		/// <summary>
		/// The first idType and id values are overwritten, so the result is always ANDROID_AD_ID
		/// with the advertising id.
		/// </summary>
		public static AdsTrackingId CreateAdsTrackingId()
		{
			AdsTrackingId trackingId = new AdsTrackingId();
			trackingId.idType = AdsIdType.APP_SPECIFIC_ID;
			trackingId.id = string.Empty;
			trackingId.id = GetAndroidAdId();
			trackingId.idType = AdsIdType.ANDROID_AD_ID;
			return trackingId;
		}

		/**
		 * get ISO-3166 alpha based 2 letter country code
		 */
		public static string GetCountryCode2LetterIso3166()
		{
			if (String.IsNullOrEmpty(DeviceSettings.Country))
			{

				// try check saved locale setting
				String rawLocale = LocaleKeyMap.GetLocale();
				if (rawLocale == null)
				{
					return null;
				}

				int pos = rawLocale.IndexOf('_');
				if (pos >= 0)
				{
					String[] tokens = rawLocale.Split('_');
					rawLocale = tokens[tokens.Length - 1];
				}

				if (rawLocale.Length > 2)
				{
					return null;
				}

				DeviceSettings.Country = rawLocale.ToLower();
			}

			return DeviceSettings.Country;
		}

		/**
		 * Ios idfa for install referal
		 */
		private static string GetIosIdfa()
		{
			return UserFingerPrintingUtils.GetAdvertisingId();
		}

		/**
		 * Android ad id for install referal
		 */
		private static string GetAndroidAdId()
		{
			return UserFingerPrintingUtils.GetAdvertisingId();
		}
	}
}
