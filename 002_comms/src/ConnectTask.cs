/*
 * A loading step that gives the session a fresh profile, resets and starts the network, and sends
 * an advertising-id request whose result it ignores. It runs the social startup, then waits out
 * the connecting and authenticating states, adding 0.1 progress between them.
 */
using System.Collections;
using comms;

public class ConnectTask : LoadingTask
{
	protected override IEnumerable Load()
	{
		Session session = GetComponent<Session>();
		UserProfile profile = new UserProfile();
		session.Profile = profile;
		WolfNetwork net = session.Network;
		net.Purge();
		net.GoOnline();
		AndroidIdentity instance = AndroidIdentity.GetInstance();
		instance.OnRecieveAdvertisingId = delegate(string trackingId, bool limited)
		{
		};
		instance.RequestAdvertisingId();
		WolfSocial.FacebookInit();
		yield return session.StartCoroutine(WolfSocial.StartupTask(delegate(string progressText)
		{
			SetText(progressText);
		}, delegate
		{
		}));
		SetText(Lang.Tran("loading-connect", "Connecting..."));
		// Auth is sent once the status leaves Connecting, whatever state it moves to.
		while (net.Status == WolfNetwork.WolfNetworkStatus.Connecting)
		{
			yield return null;
		}
		net.Auth();
		AddProgress(0.1f);
		SetText(Lang.Tran("loading-auth", "Authenticating..."));
		while (net.Status == WolfNetwork.WolfNetworkStatus.Authenticating)
		{
			yield return null;
		}
	}
}
