/*
 * Exposes one scene object that asks a native Android class for the advertising id and passes the
 * answer to whoever has set OnRecieveAdvertisingId. GetInstance finds or creates the object, and
 * RequestAdvertisingId makes the native call. The answer arrives later through one of the two
 * private receive methods. Each passes the id on with a flag saying whether ad tracking is
 * limited.
 */
using UnityEngine;

public class AndroidIdentity : MonoBehaviour
{
	public delegate void OnRecieveAdvertisingIdDelegate(string id, bool adTrackingLimited);

	private static AndroidIdentity instance;

	private static AndroidJavaObject nativeInterface;

	public OnRecieveAdvertisingIdDelegate OnRecieveAdvertisingId;

	public static AndroidIdentity GetInstance()
	{
		// The leading slash looks only for a root-level object with that name, so an existing one
		// is reused. If that object lacks this component, instance stays null and the error below
		// is logged.
		if (instance == null)
		{
			GameObject identityObject = GameObject.Find("/AndroidIdentity");
			if (identityObject == null)
			{
				Logger.InfoCh("analytics", "Creating instance of android identity.");
				identityObject = new GameObject("AndroidIdentity");
				Object.DontDestroyOnLoad(identityObject);
				instance = identityObject.AddComponent<AndroidIdentity>();
			}
			else
			{
				Logger.InfoCh("analytics", "Finding instance of android identity.");
				instance = identityObject.GetComponent<AndroidIdentity>();
			}
		}
		if (instance == null)
		{
			Logger.ErrorCh("analytics", ErrorCodes.UserFingerprintError, "Instance of android identity not available.");
		}
		return instance;
	}

	public void RequestAdvertisingId()
	{
		AndroidJNI.AttachCurrentThread();
		// The Java class handle is static and cached. If creating it throws, it stays null and the
		// next call tries again.
		if (nativeInterface == null)
		{
			try
			{
				nativeInterface = new AndroidJavaClass("com.drarara.android.identity.Identity");
			}
			catch (AndroidJavaException exception)
			{
				Logger.ErrorCh("analytics", ErrorCodes.UserFingerprintError, "Couldn't get the AndroidJNI interface for Android-Identity. Exception was: " + exception.Message);
			}
		}
		if (nativeInterface != null)
		{
			try
			{
				nativeInterface.CallStatic("getAdvertisingId");
			}
			catch (AndroidJavaException exception)
			{
				Logger.ErrorCh("analytics", ErrorCodes.UserFingerprintError, "Couldn't call the Identity.getAdvertisingId() method. Exception was: " + exception.Message);
			}
		}
	}

	private void RecieveAdvertisingLimited(string id)
	{
		if (OnRecieveAdvertisingId != null)
		{
			OnRecieveAdvertisingId(id, true);
		}
	}

	private void RecieveAdvertisingId(string id)
	{
		if (OnRecieveAdvertisingId != null)
		{
			OnRecieveAdvertisingId(id, false);
		}
	}
}
