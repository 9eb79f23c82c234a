/*
 * Packs queued game service requests into one BatchReq along with the current config versions,
 * timing and notification handshake data, then sends it with a listener for the batch response.
 * The listener applies live config updates and records the round-trip time, which the next batch
 * reports as previousResponseTime. It then calls back and stores any online notifications.
 */
using System;
using System.Collections.Generic;

using com.torvinex.network;
using com.torvinex.network.proto;
using com.torvinex.wolf.commands;
using raksha;

namespace comms
{
	/// <summary>
	/// Wolf batch command.
	/// Wraps a list of WolfServiceCommands in WolfServiceRequests in a batch request.
	/// </summary>
	internal class WolfBatchCommand
	{
		/// <summary>
		/// Shared by all instances and pre-incremented in Send, so the first batch uses id 1.
		/// </summary>
		private static int sequenceId;

		private class WolfBatchCommandResponseListener : INetworkResponseListener
		{
			private int timeoutMilliseconds = 30000;
		
			public Action<BatchResp> OnResponse;
			private long requestTime;
		
			public WolfBatchCommandResponseListener(long requestTime, Action<BatchResp> onResponse)
			{
				this.OnResponse = onResponse;
				this.requestTime = requestTime;
			}
		
			public int TimeoutMilliseconds
			{
				get { return timeoutMilliseconds; }
				set { timeoutMilliseconds = value; }
			}
		
			public void OnNetworkResponse(NetworkResponse response)
			{
				Yodo1.Utils.DebugColorG("Unity _____ OnNetworkResponse: WolfBatchCommand");
				GatewayResponseValidator.Validate(response.header, false);
			
				BatchResp batchResp = ProtoItem.FromBytes<BatchResp>(response.payload, Config.Root);
			
				// Live config is applied before the caller's callback, so the callback already
				// sees the updated values.
				if (batchResp.liveConfig != null)
				{
					Config.LiveHandle.ReceiveUpdate(batchResp.liveConfig);
				}
			
				// The round trip is measured in server time against the timestamp that was sent in
				// the request.
				ResponseTimeStats.Instance().RecordResponseTime(ServerTime.Instance.GetCurrentTimeLong() - requestTime);
			
				if (OnResponse != null)
				{
					OnResponse(batchResp);
				}

				// store new timestamp for notifications.
				if (batchResp.onlineNotifications != null && batchResp.onlineNotifications.Length > 0 && batchResp.lastNotificationTime > 0 && Session.Exists)
				{
					// Reached only after the callback, and only when the batch carries
					// notifications, the notification time is positive and a session exists. The
					// poll time is updated only when a profile is loaded.
					Session session = Session.Instance;
					if (session.Profile != null)
					{
						session.Profile.Records.lastPollTime = batchResp.lastNotificationTime;
					}
					session.Notifications.Add(batchResp.onlineNotifications, NotificationPeriod.Live);
				}
			}
		}
		
		public WolfBatchCommand()
		{
		}
	
		public void Send(INetwork network, AuthTicket ticket, List<WolfServiceReq> requests, Action<BatchResp> onResponse)
		{
			sequenceId++;
			
			ClientServerMessageHeader header = new ClientServerMessageHeader();
			DateTime now = DateTime.Now;
			header.tokenid = "BatchReq-" + sequenceId + "-" + now.Minute + now.Second + now.Millisecond;
			header.version = "1.0.0.20";
			header.service = "gameservice";
			// The ticket is dereferenced here and again below, so Send needs a non-null ticket.
			header.authentication = ticket.Hash;
			header.platform = Platform.ios;
			
			BatchReq request = new BatchReq();
			request.id = sequenceId;
			request.cmsVersion = Config.GameHandle.VersionForServer;
			request.cmsLangVersion = Config.LangHandle.VersionForServer;
			request.cmsNewsVersion = Config.NewsHandle.VersionForServer;
			ArrayUtils.AddToArray(ref request.requests, requests);
			request.authenticationTicket = ticket.Hash;
			request.language = DeviceSettings.Language;
			request.environmentClassifier = AppConfig.Selected().group;
			request.registrationTimestamp = DeviceSettings.RegistrationTimestamp;
			request.timestamp = ServerTime.Instance.GetCurrentTimeLong();
			// The value is read and reset, so a recorded response time is sent with the next batch
			// only.
			request.previousResponseTime = ResponseTimeStats.Instance().GetAndResetResponseTime();
			request.cmsLiveConfigVersion = Config.LiveHandle.VersionForServer;
			
			ChatChannel globalChatChannel = null;
			if (Session.Exists)
			{
				UserProfile profile = Session.Instance.Profile;
				if (profile != null)
				{
					// A zero or negative poll time leaves lastNotificationsTime at its default.
					if (profile.Records.lastPollTime > 0)
					{
						request.lastNotificationsTime = profile.Records.lastPollTime;
					}
				}
				
				globalChatChannel = Session.Instance.Chat.FindScopeChannel(ChatsManager.GetMyGlobalScope(), false);
			}
			NotificationHandshakesTO handshakesTO = new NotificationHandshakesTO();
			// Null when no session exists or no global chat channel is found.
			handshakesTO.lastGlobalChatId = globalChatChannel != null ? globalChatChannel.LastChatId : null;
			request.handshakes = handshakesTO;
			
			network.Send(header, request.ToBytes(128), new WolfBatchCommandResponseListener(request.timestamp, onResponse));
		}
	}
}
