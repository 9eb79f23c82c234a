/*
 * Drives all batched traffic to the game server through a status state machine run by the Loop
 * coroutine that Create starts. Commands from Enqueue or Execute wait in a CommandQueue. When
 * Disconnected, the loop calls TryConnect at most every connectInterval ms unless an RPC is
 * waiting. When Queueing, the loop calls Flush, which sends a batch as one WolfBatchCommand and
 * routes each reply to its command by id. Auth obtains the ticket that flushing needs. A fatal
 * response clears the queue and Dispose sets Shutdown, which ends the loop until GoOnline calls
 * Create again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.connection;
using com.torvinex.network;
using com.torvinex.network.proto;
using com.torvinex.rpc.userservice;
using com.torvinex.wolf.commands;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace comms
{
	// The WolfNetwork provides a single abstraction of all networking.
	// It batches queued commands and sends them to the server periodically.
	// It handles automatic reconnections and re-auth
	//
	// USE: To use, simply call WolfNetwork.Execute( request )
	public class
		WolfNetwork : ISessionManaged, NetworkListener
	{
		/// <summary>
		/// Loop acts only on Disconnected and Queueing. Connecting, Authenticating and Sending wait
		/// for a network or auth callback to move them on, and Shutdown ends the loop.
		/// </summary>
		public enum WolfNetworkStatus
		{
			Disconnected,
			Connecting,
			Authenticating,
			Queueing,
			Sending,
			Shutdown
		}

		private INetwork network = null;
		/// <summary>
		/// Starting at Shutdown means the first GoOnline or Execute builds the network.
		/// </summary>
		private WolfNetworkStatus status = WolfNetworkStatus.Shutdown;
		private Authenticator authenticator { get; set; }
		/// <summary>
		/// Defaults to DateTime.MinValue, so before any response the elapsed time is huge and the
		/// send delay never holds back the first flush.
		/// </summary>
		private DateTime lastResponseTime;

		/// <summary>
		/// These four values are read from shared config on every access, not cached.
		/// </summary>
		private int batchSize { get { return Config.Shared.globals.networkBatchSize; } }
		private int flushInterval { get { return Config.Shared.globals.networkFlushInterval; } }
		private int connectInterval { get { return Config.Shared.globals.networkConnectInterval; } }
		private int minSendDelayAfterResponseMs { get { return Config.Shared.globals.minSendDelayAfterResponseMs; } }

		public AuthSettings AuthSettings
		{
			get { return authenticator.Settings; }
		}

		private CommandQueue queue = new CommandQueue();
		/// <summary>
		/// MinValue makes the time conditions true on the first check.
		/// </summary>
		private DateTime nextFlushTime = DateTime.MinValue;
		private DateTime nextConnectTime = DateTime.MinValue;
		public WolfNetwork()
		{
			authenticator = new Authenticator();
			new ServerClientMessageHeader();
		}

		public WolfNetworkStatus Status
		{
			get { return status; }
			private set
			{
				if (status == value)
					return;

				status = value;

			}
		}

		public bool IsNewVillage()
		{
			// True when the saved auth settings hold no Cinta.
			return authenticator.Settings.Cinta == null;
		}

		public void GoOnline()
		{
			Logger.InfoCh("comms", GetHashCode() + " Going online", 
				"Cinta:", authenticator == null ? "no authenticator settings" : authenticator.Settings == null ? "no authenticator" : authenticator.Settings.Cinta,
				"Clide:", authenticator == null ? "no authenticator settings" : authenticator.Settings == null ? "no authenticator" : authenticator.Settings.Clide
				, "GooglePlay:", WolfSocial.GetGooglePlayId(), "GameCenter:", WolfSocial.GetGameCenterId(), "Facebook:", WolfSocial.GetFacebookId()
				);
			// With mocked comms no network or loop is created, so commands from Execute only
			// accumulate in the queue.
			if (DeviceSettings.MockedComms)
			{
				Logger.InfoCh("comms", GetHashCode() + " Device Mode is Offline");
				return;
			}
			if (Status == WolfNetworkStatus.Shutdown)
			{
				Create();
			}

			// Setting the time to now lets the next Disconnected pass try to connect at once.
			nextConnectTime = DateTime.Now;
		}
		/// <summary>
		/// Simple enqueue for wolf service commands for batching via queue.
		/// </summary>
		/// <param name="request"></param>
		internal void Enqueue(WolfServiceCommand request)
		{
			queue.Enqueue(request);
		}

		/// <summary>
		/// User service commands are not sent via the batching queue.
		/// They are one-shot rpc calls and assume that they are not integral to game flow.
		/// </summary>
		/// <param name="request">Never null.</param>
		/// <param name="onResponse">Called with response or if the call errored, null.</param>
		internal void Execute(UserServiceCommand request, Action<BaseResp> onResponse)
		{
			// Sends straight away on the current network and ticket, with no status check and no
			// queue.
			request.Send(network, authenticator.AuthTicket, onResponse);
		}

		/// <summary>
		/// Simple execute request for service requests.
		/// </summary>
		/// <param name="request"></param>
		internal void Execute(WolfServiceCommand request)
		{
			// A shut-down network is recreated first, so the queued command can be flushed once
			// the loop has connected.
			if (status == WolfNetworkStatus.Shutdown)
			{
				GoOnline();
			}
			Enqueue(request);
		}

		public bool IsOnline()
		{
			return status == WolfNetworkStatus.Queueing || status == WolfNetworkStatus.Sending;
		}

		public ConnectionInfo ConnectionInfo()
		{
			if (network == null)
			{
				return null;
			}

			return network.ConnectionInfo;
		}

		public IEnumerator Loop()
		{
			// Runs once per frame as a coroutine; Dispose or an auth failure sets Shutdown and
			// ends it.
			while (Status != WolfNetworkStatus.Shutdown)
			{
				switch (Status)
				{
					case WolfNetworkStatus.Disconnected:
						if (ShouldTryConnect())
						{
							TryConnect();
						}
						break;
					case WolfNetworkStatus.Queueing:
						if (ShouldFlush())
						{
							Flush();
						}
						break;
				}

				yield return null;
			}
		}

		public void FlushASAP()
		{
			// Makes the time condition in ShouldFlush true on the next pass; the send delay,
			// network and ticket conditions still apply.
			nextFlushTime = DateTime.MinValue;
		}

		protected bool ShouldTryConnect()
		{
			// A waiting RPC skips the connectInterval back-off.
			return queue.ContainsRPC() || DateTime.Now >= nextConnectTime;
		}

		private void TryConnect()
		{
			Logger.InfoCh("comms", GetHashCode(), "Connecting to ..." + network);
			// The next attempt is scheduled before trying, so an unreachable network is retried
			// every connectInterval ms rather than every frame.
			nextConnectTime = DateTime.Now.AddMilliseconds(connectInterval);
			if (Application.internetReachability == NetworkReachability.NotReachable)
			{
				Logger.InfoCh("comms", GetHashCode(), "network is not reachable");
				// Reports the failure to waiting commands and the player while the status stays
				// Disconnected.
				OnNetworkDisconnected();
			}
			else
			{
				Status = WolfNetworkStatus.Connecting;
				network.Connect();
			}

		}

		/// <summary>
		/// When something does wrong, we simply trash our queue and dump the
		/// network and try again later.
		/// </summary>
		private void HandleError()
		{
			// Clear out the queue - we can't recover from bad network states
			queue.Clear();
			Dispose();
		}

		protected bool ShouldFlush()
		{
			// Example: with batchSize 20, a flush is due with 21 queued commands, any queued RPC,
			// or a passed flush time. In each case minSendDelayAfterResponseMs must have passed
			// since the last response, and a network and auth ticket must exist.
			return (queue.ContainsRPC() || queue.Count > batchSize || DateTime.Now >= nextFlushTime) &&
					MillisecondsSinceLastResponse() >= minSendDelayAfterResponseMs
					&& network != null
					&& authenticator.AuthTicket != null;
		}

		protected void Flush()
		{
			if( status != WolfNetworkStatus.Queueing )
			{
				// A flush outside the queueing state is unexpected; this warning
				// should help us chase it down more easily.
				Logger.WarnCh( "comms", GetHashCode(), "Unexpected flush during ", status );
			}

			List<WolfServiceReq> batch = queue.CreateBatch(batchSize);
			if (batch.Count == 0)
			{
				// An empty batch leaves the status at Queueing, so the loop keeps polling.
				return;
			}

			// While Sending, the loop does not flush again until the callback returns to Queueing.
			Status = WolfNetworkStatus.Sending;

			WolfBatchCommand task = new WolfBatchCommand();
			task.Send(network, authenticator.AuthTicket, batch, response => {

				if (response == null)
				{
					// A null response is treated as a fatal RPC error.
					App.Instance.Errors.Throw(new ErrorIncident(ErrorCodes.RpcError, null, "BLANK RPC RESPONSE"));
					HandleError();
					return;
				}

				Logger.InfoCh("comms", "Received (by ", GetHashCode(), "): ", response.status);
				if ((int)response.status != 200)
				{
					// A failed batch that holds only a PreSync request is not fatal: its command
					// is confirmed and given a null response, and sending resumes.
					bool isPreSync = batch.Count == 1 && batch.First().type == com.torvinex.wolf.commands.ReqRepType.PreSyncRq;
					if (isPreSync )
					{
						WolfServiceReq preSyncRequest = batch.First();
						WolfServiceCommand command = queue.Confirmed( preSyncRequest.id );

						Logger.InfoCh( "comms", "PreSync request failed - assuming no user" );
						MarkNextFlushTimes();
						
						command.HandleResponse(null);
						
						MoveStateToQueueing();
					}
					else
					{
						// A 503 or the other-device code asks the player to reload. A 409 shows
						// the game-improved reload message. Any other status raises an incident
						// with the server's error code, or RpcError when that code is 0.
						if (((int)response.status) == 503 || response.errorCode == ErrorCodes.PLAYING_ON_ANOTHER_DEVICE)
						{
							App.Instance.Errors.ThrowNonCritical(
								Lang.Tran("logged-in-another","You have logged in on another device. Please reload."),
								Lang.Tran("logged-in-another-reload", "Reload"));
						}
						else if ((int)response.status == 409)
						{
							App.Instance.Errors.ThrowNonCritical(
								Lang.Tran("server-reload-desc", "We have improved the game please reload."),
								Lang.Tran("server-reload", "Reload"));
						}
						else
						{
							int theErrorCode = response.errorCode == 0 ? ErrorCodes.RpcError : response.errorCode;
							App.Instance.Errors.Throw(new ErrorIncident(theErrorCode, null, "RPC ERROR: " + response.errorMessage));
						}

						// Every other failure ends here: the queue is cleared and the network
						// disposed, which shuts the loop down.
						HandleError();
					}
				}
				else
				{
					// Sets the earliest next timed flush and the last-response time that the
					// send-delay check reads.
					MarkNextFlushTimes();

					foreach (WolfServiceResp resp in response.responses)
					{
						// Each response is matched to its queued command by id; an unmatched id is
						// only logged.
						WolfServiceCommand command = queue.Confirmed(resp.id);
						if (command != null)
						{
							command.HandleResponse(resp);
						}
						else
						{
							Logger.ErrorCh("comms", ErrorCodes.Net, "Could not find command mapped to " + resp.id);
						}
					}

					// Returns to Queueing only if the status is still Sending, so a status set
					// meanwhile is kept.
					MoveStateToQueueing();
				}
			});
		}

		private void MarkNextFlushTimes()
		{
			nextFlushTime = DateTime.Now.AddMilliseconds(flushInterval);
			// UTC here matches MillisecondsSinceLastResponse, while nextFlushTime uses local time
			// like the checks that read it.
			lastResponseTime = DateTime.UtcNow;
		}

		private void MoveStateToQueueing()
		{
			if (Status == WolfNetworkStatus.Sending)
			{
				Status = WolfNetworkStatus.Queueing;
			}
		}

		public double MillisecondsSinceLastResponse()
		{
			return (DateTime.UtcNow - lastResponseTime).TotalMilliseconds;
		}

		public void Create()
		{
			// Assigned to the field directly, so the loop started below begins in Disconnected.
			status = WolfNetworkStatus.Disconnected;

			if (authenticator == null)
			{
				authenticator = new Authenticator();
			}

			// Each call builds a new network from the selected app config and registers this
			// object as its listener and push handler.
			network = SANetwork.Create(AppConfig.Selected().networkConfig);
			network.NetworkListener = this;
			network.OnPushMessageReceived += NetworkOnOnPushMessageReceived;

			// The config is serialized only for the log, so a serializer exception is logged as a
			// warning and creation goes on.
			try
			{
				Logger.InfoCh("comms", GetHashCode() + " Network created " + JsonFx.Json.JsonWriter.Serialize(AppConfig.Selected().networkConfig));
			}
			catch (Exception e)
			{
				Logger.WarnCh( "comms", GetHashCode() + " Network created, error serializing network config : " +  e );
			}

			// The loop runs on the session's coroutine host until the status becomes Shutdown.
			Session.Instance.StartCoroutine(Loop());
		}

		private void NetworkOnOnPushMessageReceived(NetworkResponse networkResponse)
		{
			// Only pushes whose token id is ERROR raise a gateway error, which carries the header
			// status; other pushes are logged.
			if (networkResponse.header.tokenid == "ERROR")
			{
				//Need to display an error to the player
				ErrorIncident incident = new ErrorIncident(ErrorCodes.GatewayError, Lang.Tran("gateway-response-error","Gateway response error."), networkResponse.header.status.ToString());
				App.Instance.Errors.Throw(incident);
			}
			else
			{
				Logger.WarnCh("comms", "Unexpected push notification received", networkResponse.header.tokenid );
			}
		}

		public void Update()
		{
		}

		public void Dispose()
		{
			// Save user state
			if (authenticator != null)
			{
				// Settings are saved before the authenticator is dropped below.
				authenticator.Settings.Save();
			}

			if (network != null)
			{
				INetwork tempNetwork = network;
				// The field is cleared before teardown, so an OnNetworkDisconnected callback
				// arriving during teardown sees no network and does nothing.
				network = null;
				try
				{
					tempNetwork.OnPushMessageReceived -= NetworkOnOnPushMessageReceived;
					// Outstanding calls get their chance to finish, with the same arguments Pause
					// uses, before the disconnect.
					tempNetwork.FlushCallsBlocking(5 ,false);
					tempNetwork.Disconnect();
					tempNetwork.Dispose();
					Logger.InfoCh( "comms", GetHashCode(), "Network stopped");
				}
				catch (Exception ex)
				{
					Logger.WarnCh("comms", GetHashCode(), "Network not cleanly stopped", ex);
				}
			}
			// With the authenticator gone, Create must run before Auth can be used again; GoOnline
			// does this from Shutdown.
			authenticator = null;
			Status = WolfNetworkStatus.Shutdown;
		}

		public void Resume()
		{
			if (network != null)
			{
				network.Resume();
			}
		}

		public void Pause()
		{
			if (network != null)
			{
				// if queue is not empty, flush it before pausing
				if (status == WolfNetworkStatus.Queueing && queue.Count > 0)
				{
					// Flush moves the status to Sending, and FlushCallsBlocking below then waits
					// on the calls it started.
					Flush();
				}

				network.FlushCallsBlocking(5, false);
				network.Pause();
			}
		}

		public void StopForDestroy()
		{
			if (network != null)
			{
				// Unlike Pause, nothing is flushed before the network is paused.
				network.Pause();
			}
		}

		public void Purge()
		{
			// Only the queue is cleared; the network and status are left as they are.
			queue.Clear();
		}

		public void OnNetworkConnected()
		{
			// Only a connection started by TryConnect moves to Queueing here.
			if (status == WolfNetworkStatus.Connecting)
			{
				Status = WolfNetworkStatus.Queueing;
			}

			// Until Auth has been called once, connecting does not authenticate, and ShouldFlush
			// keeps waiting for a ticket; after that call, every reconnect authenticates again.
			if (authOnConnect)
			{
				Auth();
			}
		}

		private bool authOnConnect = false;

		public void Auth()
		{
			authOnConnect = true;

			// Authenticating keeps the loop from flushing until the callback sets the next status.
			Status = WolfNetworkStatus.Authenticating;
			authenticator.DoAuth(network, delegate(AuthResponseStatus authStatus)
			{
				Logger.InfoCh("comms", GetHashCode(), "Auth Response", authStatus);
				if (authStatus == AuthResponseStatus.OK)
				{
					Status = WolfNetworkStatus.Queueing;
				}
				else
				{
					Status = WolfNetworkStatus.Shutdown;
					// On auth failure the status is Shutdown and the network is disposed, so Loop
					// ends and no reconnect is scheduled until GoOnline recreates it; waiting RPCs
					// are answered offline, as on a disconnect.
					Dispose();
					queue.HandleDisconnect();
				}
			});
		}

		public void OnNetworkDisconnected()
		{
			// Ignored once Dispose has cleared the network.
			if (network != null)
			{
				Debug.Log("OnNetworkDisconnected");
				Status = WolfNetworkStatus.Disconnected;
				// Waiting commands are told of the disconnect before the player sees the dialog.
				queue.HandleDisconnect();
				Analytics.TrackEvent("comms.disconnect", new Dictionary<string, string>() { { "app_funnel_page", Application.internetReachability.ToString() } });
				App.Instance.Errors.ThrowNonCritical(Lang.Tran("dialog-disconnected", "Could not connect to server. Please check your internet connection."), null);
			}
		}

		public void AddLogFields(IDictionary<string, string> fields)
		{
			// The status is always added, queue details only when commands are waiting, and the
			// username only when it is set.
			fields.Add("clientNetworkStatus", Status.ToString());

			if (queue.Count > 0)
			{
				fields.Add("networkQueueLength", queue.Count.ToString());
				fields.Add("networkQueueCommands", queue.GetForLog());
			}

			if (AuthSettings.Username != null)
			{
				fields.Add("networkUsername", AuthSettings.Username);
			}
		}
	}
}
