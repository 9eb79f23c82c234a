/*
 * Poller is a Unity component whose coroutine sends a PollCommand at a set interval. Before each
 * poll it waits while the client is offline, changing scene, in battle or busy sending, or had a
 * response under a second ago. It stops for good once the session or profile is gone. PollCommand
 * and PreSyncCommand only put an empty request object on the outgoing request.
 */
using System.Collections;
using UnityEngine;
using com.torvinex.wolf.commands;
using comms;

public class Poller : MonoBehaviour
{
	private Session session;
	/// <summary>
	/// Null means no loop is running; StartPoll and StopPoll check it so that at most one coroutine
	/// runs.
	/// </summary>
	private IEnumerator pollingTask = null;
	
	/// <summary>
	/// Unity calls Start after AddComponent has returned, so session set in Create is available
	/// here.
	/// </summary>
	private void Start()
	{
		StartPoll();
	}
	
	public void StartPoll()
	{
		if( pollingTask == null )
		{
			pollingTask = PollingTask();
			StartCoroutine(pollingTask);
		}
	}
	
	public void StopPoll()
	{
		if( pollingTask != null )
		{
			StopCoroutine(pollingTask);
			pollingTask = null;
		}
	}
	
	private IEnumerator PollingTask()
	{
		// The configured interval in milliseconds is floored at 2000 and turned into seconds: 500
		// gives 2 s, 5000 gives 5 s.
		float pollInterval = Mathf.Max( Config.Shared.globals.networkPollInterval, 2000 ) / 1000f;
		Logger.InfoCh( "comms", new object[] { "Polling task every "+ pollInterval +"secs." } );
		while(true)
		{
			yield return new WaitForSeconds(pollInterval);
			// Rechecked every frame; if session is null or destroyed the wait ends and the check
			// below stops the loop.
			while(session
				&& (!session.Network.IsOnline()
				|| session.Scenes.TravellingOrTransitioning
				|| session.Scenes.AtBattle()
				|| session.Network.Status == WolfNetwork.WolfNetworkStatus.Sending //if some other task is still sending, wait for that to complete.
				|| session.Network.MillisecondsSinceLastResponse() < 1000)) //for extremely low pool intervals, make sure that we don't poll too often.
			{
				yield return null;
			}

			if(session == null || session.Profile == null)
			{
				yield break;
			}

			session.Profile.OnPrePollNotification();
			WolfServiceResult result = new WolfServiceResult();
			// The loop waits for this poll to finish before the next interval starts.
			yield return StartCoroutine(new PollCommand().Execute(result));
		}
	}

	void OnDisable()
	{
		Logger.WarnCh( "comms", new object[] { "Polling task stoped due to OnDisable." } );
	}
	
	public static Poller Create( Session session )
	{
		GameObject pollerGameObject = new GameObject( "Poller" );
		pollerGameObject.transform.parent = session.transform;//parent under session, so if session goes, so does Poller.
		Poller poller = pollerGameObject.AddComponent<Poller>();
		poller.session = session;
		return poller;
	}
}

namespace comms
{
	internal class PollCommand : WolfServiceCommand
	{
		public PollCommand()
		{
		}

		/// <summary>
		/// Marks polling as an RPC for the base command.
		/// </summary>
		internal override bool isRPC
		{
			get
			{
				return true;
			}
		}

		protected override void Execute(WolfServiceReq req)
		{
			req.poll = new ReqPoll();
		}
	}

	internal class PreSyncCommand : WolfServiceCommand
	{
		public PreSyncCommand()
		{
		}

		protected override void Execute(WolfServiceReq req)
		{
			req.reqPreSync = new ReqPreSync();
		}
	}
}
