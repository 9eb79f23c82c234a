// Stands in for the game's server: the game service (batches of commands).
using System;
using System.Reflection;
using com.torvinex.network.proto;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using raksha;

namespace gameserver
{
	/// <summary>
	/// Answers every request of a batch with status 200 and a response of its type. It applies no
	/// game rule: the player it keeps changes only by the resources each request says the client
	/// ended with. Matchmaking, saved battles, replays and visits are Battles' answers.
	/// </summary>
	internal class GameService
	{
		private readonly Players players;
		private readonly Configs configs;
		private readonly Battles battles;

		public GameService(Players players, Configs configs)
		{
			this.players = players;
			this.configs = configs;
			battles = new Battles(players);
		}

		public Battles Battles
		{
			get { return battles; }
		}

		public byte[] Answer(ClientServerMessageHeader header, byte[] payload)
		{
			BatchReq batch = ProtoItem.FromBytes<BatchReq>(payload);
			BatchResp response = new BatchResp();

			lock (players)
			{
				// An unknown ticket, or one replaced by a later login, belongs to no session here.
				Player player = players.FindByTicket(batch.authenticationTicket);
				if (player == null)
				{
					response.status = ResponseStatus.SERVICE_UNAVAILABLE;
					response.errorMessage = "No session for this ticket";
					return response.ToBytes();
				}

				response.status = ResponseStatus.OK;
				bool polled = false;
				WolfServiceResp[] responses = new WolfServiceResp[batch.requests.Length];
				for (int i = 0; i < batch.requests.Length; i++)
				{
					WolfServiceReq request = batch.requests[i];
					responses[i] = Answer(player, batch, request);
					polled |= request.type == ReqRepType.pollReq;
				}
				response.responses = responses;
				response.liveConfig = Configs.IfNewer(configs.Live, batch.cmsLiveConfigVersion);

				if (polled && player.Notifications.Count > 0)
				{
					response.onlineNotifications = player.Notifications.ToArray();
					foreach (NotificationTO notification in player.Notifications)
					{
						response.lastNotificationTime = Math.Max(response.lastNotificationTime, notification.timestamp);
					}
					player.Notifications.Clear();
				}

				return response.ToBytes();
			}
		}

		private WolfServiceResp Answer(Player player, BatchReq batch, WolfServiceReq request)
		{
			WolfServiceResp response = new WolfServiceResp();
			response.id = request.id;
			response.type = request.type;
			response.status = ResponseStatus.OK;

			if (request.postResources.Length > 0)
			{
				player.State.profile.resources = (Resource[])request.postResources.Clone();
			}

			switch (request.type)
			{
				case ReqRepType.syncReq:
					response.respSync = Sync(player, batch);
					break;
				case ReqRepType.matchMakeReq:
					response.findPlayerToAttack = battles.FindOpponent(player, request.findPlayerToAttack);
					break;
				case ReqRepType.replayAttackReq:
					response.replay = battles.Replay(request.replay);
					break;
				case ReqRepType.getPlayerReq:
					response.visitPlayer = battles.Visit(request.visitPlayer);
					break;
				case ReqRepType.saveBattleReq:
					battles.Save(request.reqSaveBattle == null ? null : request.reqSaveBattle.battleResult);
					EmptyResponseOfItsType(request, response);
					break;
				case ReqRepType.saveOfflineModeReq:
					battles.Save(request.saveCampaignBattle == null ? null : request.saveCampaignBattle.battleLog);
					EmptyResponseOfItsType(request, response);
					break;
				default:
					EmptyResponseOfItsType(request, response);
					break;
			}
			return response;
		}

		/// <summary>
		/// The player as kept, the server time, and each config whose version the client does not
		/// hold.
		/// </summary>
		private RespSync Sync(Player player, BatchReq batch)
		{
			RespSync sync = new RespSync();
			sync.player = player.State;
			sync.serverTime = Players.Now();
			sync.gameConfig = Configs.IfNewer(configs.Game, batch.cmsVersion);
			sync.langConfig = Configs.IfNewer(configs.Lang, batch.cmsLangVersion);
			sync.newsConfig = Configs.IfNewer(configs.News, batch.cmsNewsVersion);
			return sync;
		}

		/// <summary>
		/// Sets the response's field named as the request's filled field (abdicate, leaderboard,
		/// ...) to an empty record of its type, when the response has one.
		/// </summary>
		private static void EmptyResponseOfItsType(WolfServiceReq request, WolfServiceResp response)
		{
			foreach (FieldInfo field in typeof(WolfServiceReq).GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				if (!typeof(RakshaItem).IsAssignableFrom(field.FieldType) || field.GetValue(request) == null)
				{
					continue;
				}
				FieldInfo answer = typeof(WolfServiceResp).GetField(field.Name, BindingFlags.Public | BindingFlags.Instance);
				if (answer != null && typeof(RakshaItem).IsAssignableFrom(answer.FieldType) && !answer.FieldType.IsAbstract)
				{
					answer.SetValue(response, Activator.CreateInstance(answer.FieldType));
				}
			}
		}
	}
}
