/*
 * Gathers identifiers for the user and device and sends them as one user_fingerprint analytics
 * event. The advertising id is fetched through AndroidIdentity and cached in static fields.
 * SendFingerPrint either sends at once or requests the id first. The receive handler stores the
 * id, unsubscribes itself, and sends if the request asked it to.
 */
using System.Collections.Generic;
using System.Text;
using JsonFx.Json;
using UnityEngine.SocialPlatforms;

public static class UserFingerPrintingUtils
{
	private static string advertisingId = string.Empty;

	private static bool adTrackingLimited = false;

	private static bool awaitingResult = false;

	public static void SendFingerPrint()
	{
		if (string.IsNullOrEmpty(advertisingId))
		{
			RequestAdvertisingIdentifier();
		}
		else
		{
			ActuallySendFingerPrint();
		}
	}

	public static void RequestAdvertisingIdentifier(bool sendOnResult = true)
	{
		// With sendOnResult false, the id is only cached for GetAdvertisingId, and nothing is sent
		// when it arrives.
		awaitingResult = sendOnResult;
		Logger.InfoCh("analytics", "Requesting advertising identifier...");
		// Subscribes with +=, so other handlers on the shared delegate stay attached; the handler
		// removes itself on the first answer.
		AndroidIdentity.GetInstance().OnRecieveAdvertisingId += OnRecieveAdvertisingId;
		AndroidIdentity.GetInstance().RequestAdvertisingId();
	}

	private static void OnRecieveAdvertisingId(string id, bool limited)
	{
		Logger.InfoCh("analytics", "Recieved advertising identifier '" + id + "' and " + ((!limited) ? "ad tracking is NOT limited" : "ad tracking IS limited") + ".");
		advertisingId = id;
		adTrackingLimited = limited;
		AndroidIdentity.GetInstance().OnRecieveAdvertisingId -= OnRecieveAdvertisingId;
		if (awaitingResult)
		{
			ActuallySendFingerPrint();
		}
	}

	private static string GetClide()
	{
		string result = null;
		if (Session.HasProfile)
		{
			result = Session.Instance.Profile.Clide;
		}
		return result;
	}

	private static string GetGoogleId()
	{
		return WolfSocial.GetGooglePlayId();
	}

	private static string GetGameCentreId()
	{
		return WolfSocial.GetGameCenterId();
	}

	private static string GetFacebookId()
	{
		return WolfSocial.GetFacebookId();
	}

	private static string GetDeviceToken()
	{
		string result = null;
		// Returns null when tracking is disabled, so device_token is sent as null.
		if (UniqueDevice.GetAdvertisingTrackingEnabled())
		{
			result = UniqueDevice.GetAdvertisingId();
		}
		return result;
	}

	public static string GetAdvertisingId()
	{
		return advertisingId;
	}

	private static void ActuallySendFingerPrint()
	{
		// Values may be null, for example clide when there is no session profile; only the three
		// social ids pass through MakeSafeForJson.
		Dictionary<string, string> customValues = new Dictionary<string, string>
		{
			{
				"dvce_ifa",
				GetAdvertisingId()
			},
			{
				"ad_tracking_limited",
				adTrackingLimited.ToString()
			},
			{
				"cinta",
				UniqueDevice.GetCinta()
			},
			{
				"clide",
				GetClide()
			},
			{
				"facebook_id",
				MakeSafeForJson(GetFacebookId())
			},
			{
				"google_id",
				MakeSafeForJson(GetGoogleId())
			},
			{
				"game_centre_id",
				MakeSafeForJson(GetGameCentreId())
			},
			{
				"device_token",
				GetDeviceToken()
			}
		};
		Logger.InfoCh("analytics", "User Fingerprint " + JsonWriter.Serialize(customValues));
		Analytics.TrackEvent("user_fingerprint", customValues);
	}

	private static string MakeSafeForJson(string value)
	{
		if (!string.IsNullOrEmpty(value))
		{
			bool replacedSurrogate = false;
			StringBuilder stringBuilder = new StringBuilder();
			// Each UTF-16 surrogate code unit becomes '?', so an emoji stored as a surrogate pair
			// turns into "??".
			foreach (char c in value)
			{
				if (char.IsSurrogate(c))
				{
					stringBuilder.Append('?');
					replacedSurrogate = true;
				}
				else
				{
					stringBuilder.Append(c);
				}
			}
			if (replacedSurrogate)
			{
				Logger.WarnCh("analytics", "User Fingerprint would have contained surrogate characters, so they were replaced to make it safe.");
			}
			return stringBuilder.ToString();
		}
		// Null or empty input is returned unchanged.
		return value;
	}
}
