// Stand-in for the Yodo1 SDK launcher: sign-in answers a local guest account; pay answers unpaid.
using System;
using System.IO;
using UnityEngine;

public class Yodo1SDKLauncher
{
	const string GuestIdFile = "Yodo1GuestUserId.txt";

	static Yodo1SDKLauncher instance;
	static string userId;
	static string channelId;

	/// <summary>
	/// The guest account is remembered on this device, so sign-in starts by itself.
	/// </summary>
	public static bool isAutoLogin = true;

	public Yodo1U3dUser yodo1User = new Yodo1U3dUser();

	public static Yodo1SDKLauncher Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new Yodo1SDKLauncher();
			}
			return instance;
		}
	}

	public static void Login(int type, string channel)
	{
		string file = Path.Combine(Application.persistentDataPath, GuestIdFile);
		string guestId = File.Exists(file) ? File.ReadAllText(file).Trim() : string.Empty;
		if (string.IsNullOrEmpty(guestId))
		{
			guestId = "guest-" + Guid.NewGuid().ToString("N");
			File.WriteAllText(file, guestId);
		}
		userId = guestId;
		channelId = channel;
	}

	public static void Logout()
	{
		userId = null;
		channelId = null;
	}

	public static bool isLogin()
	{
		return userId != null;
	}

	public static bool ifTencent()
	{
		return false;
	}

	public static string getChannelID()
	{
		return channelId;
	}

	/// <summary>Payment result code: no store is behind this stand-in, so nothing was paid.</summary>
	public const int PayNotPaid = 2;

	/// <summary>
	/// No store is behind this stand-in: the payment is never made and no purchase is delivered;
	/// the payment listener hears that it was not paid.
	/// </summary>
	public static void Pay(string productId, string extra)
	{
		Debug.Log("Yodo1 pay " + productId + ": unpaid");
		if (Yodo1U3dSDK.purchaseDelegate != null)
		{
			Yodo1U3dSDK.purchaseDelegate(false, PayNotPaid, "Not paid", new Yodo1U3dProductData { ProductId = productId });
		}
	}

	public string getUserID()
	{
		return userId;
	}

	public void subitmit(Yodo1U3dUser.SubmitType type)
	{
	}
}
