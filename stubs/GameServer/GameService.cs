// Stands in for the game's server: the game service (batches of commands).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using com.torvinex.network.proto;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using raksha;

namespace gameserver
{
	/// <summary>
	/// Answers every request of a batch with status 200 and a response of its type. It applies no
	/// game rule: the player it keeps changes by what each request says the client did (the
	/// resources it ended with, its name, flag and level), and what it answers (alliances and their
	/// members, leaderboards, opponents, players to visit, replays) comes from what the clients sent
	/// before and from its data files.
	/// </summary>
	internal class GameService
	{
		private readonly Players players;
		private readonly ServerData data;
		private readonly Configs configs;
		private readonly Alliances alliances = new Alliances();
		private readonly Battles battles = new Battles();
		private readonly Dictionary<string, HashSet<string>> redeemedCodes = new Dictionary<string, HashSet<string>>();
		private readonly Dictionary<string, PlayerToAttackTO> lastFound = new Dictionary<string, PlayerToAttackTO>();
		private readonly Dictionary<string, PlayerToAttackTO> ongoing = new Dictionary<string, PlayerToAttackTO>();
		private readonly Dictionary<string, ContestTO> contests = new Dictionary<string, ContestTO>();

		public GameService(Players players, ServerData data, Configs configs)
		{
			this.players = players;
			this.data = data;
			this.configs = configs;
		}

		public Alliances Alliances
		{
			get { return alliances; }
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
				player.LastSeen = Players.Now();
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

			player.Received.Add(request);
			if (request.postResources.Length > 0)
			{
				player.State.profile.resources = (Resource[])request.postResources.Clone();
			}

			EmptyResponseOfItsType(request, response);
			if (request.type == ReqRepType.syncReq)
			{
				response.respSync = Sync(player, batch);
			}
			Record(player, request);
			Answer(player, request, response);
			return response;
		}

		/// <summary>
		/// Keeps what the client says the player now is.
		/// </summary>
		private void Record(Player player, WolfServiceReq request)
		{
			ProfileTO profile = player.State.profile;
			if (request.reqNameVillage != null)
			{
				profile.name = request.reqNameVillage.villageName;
			}
			if (request.setPersonalFlag != null)
			{
				profile.flag = request.setPersonalFlag.flag;
			}
			if (request.playerLevelUp != null)
			{
				profile.level = request.playerLevelUp.levelAfter;
			}
			if (request.reqSaveBattle != null && request.reqSaveBattle.battleResult != null)
			{
				SaveBattle(player, request.reqSaveBattle.battleResult);
				ongoing.Remove(player.Clide);
			}
			if (request.startCampaignBattle != null)
			{
				lastFound[player.Clide] = new PlayerToAttackTO
				{
					battleType = BattleType.CAMPAIGN,
					campaignGroupId = request.startCampaignBattle.campaignGroupId,
					initialBattleSetup = request.startCampaignBattle.initialBattleSetup
				};
			}
			if (request.saveCampaignBattle != null)
			{
				if (request.saveCampaignBattle.battleLog != null)
				{
					battles.Save(request.saveCampaignBattle.battleLog, null);
				}
				ongoing.Remove(player.Clide);
			}
			if (request.recordOngoingBattleStart != null)
			{
				Ongoing(player, request.recordOngoingBattleStart);
			}
			PlayerToAttackTO battle;
			// The first inputs may come before the battle's start; they wait with the battle found.
			if (request.recordOngoingBattleInput != null && (ongoing.TryGetValue(player.Clide, out battle) || lastFound.TryGetValue(player.Clide, out battle)) && battle.battleId == request.recordOngoingBattleInput.battleId)
			{
				battle.progress = battle.progress ?? new BattleReplayTO();
				battle.progress.inputs = battle.progress.inputs.Concat(request.recordOngoingBattleInput.inputs).ToArray();
			}
		}

		/// <summary>
		/// A battle the client says it started (the one last found or begun for it, when the ids
		/// or the kind agree) is the player's active attack until its result is saved, with the
		/// inputs recorded for it before the start first.
		/// </summary>
		private void Ongoing(Player player, ReqRecordOngoingBattleStart start)
		{
			PlayerToAttackTO found;
			lastFound.TryGetValue(player.Clide, out found);
			if (found == null || (found.battleId != start.battleId && found.battleType != start.battleType))
			{
				found = new PlayerToAttackTO { battleType = start.battleType };
			}
			PlayerInputTO[] early = found.battleId == start.battleId && found.progress != null ? found.progress.inputs : new PlayerInputTO[0];
			found.battleId = start.battleId;
			found.progress = start.battleReplay ?? new BattleReplayTO();
			found.progress.inputs = early.Concat(found.progress.inputs).ToArray();
			lastFound.Remove(player.Clide);
			ongoing[player.Clide] = found;
		}

		private void Answer(Player player, WolfServiceReq request, WolfServiceResp response)
		{
			Alliance mine = alliances.Find(player.State.alliance == null ? null : player.State.alliance.id);
			if (request.createAlliance != null)
			{
				response.createAlliance.alliance = CreateAlliance(player, request.createAlliance.name);
				response.createAlliance.allianceId = response.createAlliance.alliance.id;
			}
			if (request.updateAllianceSettings != null && mine != null)
			{
				mine.Info.type = request.updateAllianceSettings.type;
				mine.Info.motd = request.updateAllianceSettings.motd;
				mine.Info.motto = request.updateAllianceSettings.moto;
				InfoUpdated(mine, player);
			}
			if (request.setAllianceFlag != null && mine != null)
			{
				mine.Info.flag = request.setAllianceFlag.flag;
				InfoUpdated(mine, player);
			}
			if (request.requestMembership != null)
			{
				response.requestMembership = RequestMembership(player, alliances.Find(request.requestMembership.allianceId), request.requestMembership.comment);
			}
			if (request.cancelMembership != null)
			{
				CancelMembership(player, alliances.Find(request.cancelMembership.allianceId));
			}
			if (request.approveMembership != null && mine != null)
			{
				ApproveMembership(player, mine, request.approveMembership);
			}
			if (request.claimMembership != null)
			{
				response.claimMembership.alliance = ClaimMembership(player, alliances.Find(request.claimMembership.allianceId));
			}
			if (request.leaveAlliance != null && mine != null)
			{
				Leave(player, mine, request.leaveAlliance.newKing, AllianceMembershipRequestTO.AllianceMembershipStatus.LEAVE, null);
			}
			if (request.kickMember != null && mine != null && mine.Members.Contains(request.kickMember.clide))
			{
				Leave(players.FindByClide(request.kickMember.clide), mine, null, AllianceMembershipRequestTO.AllianceMembershipStatus.KICKED, player);
			}
			if (request.changeRole != null && mine != null)
			{
				response.changeRole.status = SetRole(mine, request.changeRole.clide, request.changeRole.newRole, player)
					? RespChangeRole.ChangeRoleStatus.SUCCESS : RespChangeRole.ChangeRoleStatus.NOT_ALLOWED;
			}
			if (request.abdicate != null && mine != null && mine.Members.Contains(request.abdicate.newKingClide))
			{
				string crown = mine.Roles[player.Clide];
				SetRole(mine, player.Clide, data.allianceDefaultRole, player);
				SetRole(mine, request.abdicate.newKingClide, crown, player);
			}
			if (request.getAllianceMembers != null)
			{
				response.getAllianceMembers.members = Members(alliances.Find(request.getAllianceMembers.allianceId));
			}
			if (request.onlineStatus != null && mine != null)
			{
				response.onlineStatus.onlineStatus = mine.Members.Select(clide => new PlayerOnlineTO { clide = clide, timestamp = players.FindByClide(clide).LastSeen }).ToArray();
			}
			if (request.getAllianceRecommendations != null)
			{
				response.getAllianceRecommendations.alliances = alliances.All()
					.Where(alliance => alliance != mine && (string.IsNullOrEmpty(player.State.profile.faction) || alliance.Info.faction == player.State.profile.faction))
					.OrderBy(alliance => alliance.Info.type).ThenByDescending(alliance => alliance.Members.Count)
					.Select(Info).ToArray();
			}
			if (request.findAlliance != null)
			{
				response.findAlliance.allianceSearch = alliances.All()
					.Where(alliance => alliance.Info.name.IndexOf(request.findAlliance.name, StringComparison.OrdinalIgnoreCase) >= 0
						&& (string.IsNullOrEmpty(request.findAlliance.faction) || alliance.Info.faction == request.findAlliance.faction))
					.Select(alliance => new AllianceSearchTO { alliance = Info(alliance) }).ToArray();
			}
			if (request.contributeToAllianceProject != null && mine != null)
			{
				Project(mine, request.contributeToAllianceProject.projectTemplateId).totalDonated += request.contributeToAllianceProject.amount;
			}
			if (request.getAllianceProjects != null)
			{
				Alliance alliance = alliances.Find(request.getAllianceProjects.allianceId);
				response.getAllianceProjects.projects = alliance == null ? new AllianceProjectStatusTO[0] : alliance.Projects.Values.ToArray();
			}
			if (request.leaderboard != null)
			{
				response.leaderboard.leaderboard = Leaderboards.Get(player, request.leaderboard.type, request.leaderboard.offset, request.leaderboard.count, players, alliances, mine);
			}
			if (request.leaderboardDashboard != null)
			{
				response.leaderboardDashboard.leaderboards = Leaderboards.Dashboard
					.Select(type => Leaderboards.Get(player, type, 0, Leaderboards.DashboardCount, players, alliances, mine)).ToArray();
			}
			if (request.contributionLeaderboard != null)
			{
				response.contributionLeaderboard.leaderboard = Leaderboards.Contributions(player, alliances.Find(request.contributionLeaderboard.allianceId), players, battles);
			}
			if (request.alliancePointsEventLeaderboard != null)
			{
				Leaderboards.Tiers(response.alliancePointsEventLeaderboard, request.alliancePointsEventLeaderboard, mine, alliances, battles);
			}
			if (request.findPlayerToAttack != null)
			{
				response.findPlayerToAttack.playerToAttack = Found(player, Opponent(player, mine, request.findPlayerToAttack.battleType, request.findPlayerToAttack.battleZoneId, request.findPlayerToAttack.battleSetup));
			}
			if (request.attackContestNode != null)
			{
				response.attackContestNode.playerToAttack = Found(player, Opponent(player, mine, BattleType.WAR_NODE, string.Empty, null));
			}
			if (request.visitPlayer != null)
			{
				response.visitPlayer.player = Copy(players.FindByClide(request.visitPlayer.clide));
			}
			if (request.scoutWarRival != null)
			{
				response.scoutWarRival.player = Copy(players.FindByClide(request.scoutWarRival.clide));
			}
			if (request.replay != null)
			{
				SavedBattle battle = battles.Find(request.replay.replayId);
				if (battle != null)
				{
					response.replay.battleResult = battle.Result;
					response.replay.villageLayout = battle.DefenderVillage;
					response.replay.troopLevels = battle.DefenderTroops;
				}
			}
			if (request.startKingdomLeague != null)
			{
				response.startKingdomLeague = StartContest(mine == null ? player.Clide : mine.Info.id, request.startKingdomLeague.contestId, Rivals(player, mine));
			}
			if (request.startPersonalTournament != null)
			{
				response.startPersonalTournament = StartContest(player.Clide, request.startPersonalTournament.contestId, new Player[0]);
			}
			if (request.startEliteMode != null)
			{
				response.startEliteMode = StartContest(player.Clide, request.startEliteMode.contestId, new Player[0]);
			}
			if (request.payToSkipContest != null)
			{
				contests.Remove((mine == null ? player.Clide : mine.Info.id) + "/" + request.payToSkipContest.contestId);
				contests.Remove(player.Clide + "/" + request.payToSkipContest.contestId);
				foreach (Player each in players.All())
				{
					each.Notifications.RemoveAll(n => n.warProgress != null && !contests.ContainsValue(n.warProgress));
				}
			}
			if (request.getWarProgress != null && mine != null)
			{
				foreach (KeyValuePair<string, ContestTO> war in contests.Where(c => c.Key.StartsWith(mine.Info.id + "/")))
				{
					players.Notify(player, new NotificationTO { type = NotificationType.WAR_PROGRESS, warProgress = war.Value });
				}
			}
			if (request.redeemPromoCode != null)
			{
				response.redeemPromoCode.result = Redeem(player, request.redeemPromoCode.code);
			}
			if (request.sendChat != null)
			{
				Chat(player, mine, request.sendChat);
			}
			if (request.consumeChest != null)
			{
				Resource[] contents;
				string[] troops;
				data.chestRewards.TryGetValue(request.consumeChest.chestId, out contents);
				data.chestTroops.TryGetValue(request.consumeChest.chestId, out troops);
				response.consumeChest.rewards = (contents ?? new Resource[0]).Select(resource => (BaseReward)new CurrencyReward { resource = resource, sourceType = RewardSourceType.SUPPLY_DROP })
					.Concat((troops ?? new string[0]).Select(path => (BaseReward)new TroopUnlockReward { troopUpgradePath_id = path, sourceType = RewardSourceType.SUPPLY_DROP })).ToArray();
			}
			if (request.consumePurchase != null)
			{
				// No store receipt is ever valid here: every purchase stays unpaid.
				response.consumePurchase.result = PurchaseResult.VALIDATION_FAILED;
			}
		}

		/// <summary>
		/// The player as kept, the server time, each config whose version the client does not
		/// hold, the battle it started and has not saved, the battles it saved as attacker, and
		/// the notifications it has not polled yet, handed over as missed.
		/// </summary>
		private RespSync Sync(Player player, BatchReq batch)
		{
			RespSync sync = new RespSync();
			sync.player = player.State;
			sync.serverTime = Players.Now();
			sync.gameConfig = Configs.IfNewer(configs.Game, batch.cmsVersion);
			sync.langConfig = Configs.IfNewer(configs.Lang, batch.cmsLangVersion);
			sync.newsConfig = Configs.IfNewer(configs.News, batch.cmsNewsVersion);
			ongoing.TryGetValue(player.Clide, out sync.activeAttack);
			sync.attackLog = battles.All().Where(battle => battle.Result.attackerClide == player.Clide).Select(battle => battle.Result).ToArray();
			sync.missedNotifications = player.Notifications.ToArray();
			player.Notifications.Clear();
			return sync;
		}

		private AllianceTO CreateAlliance(Player player, string name)
		{
			Alliance old = alliances.Find(player.State.alliance == null ? null : player.State.alliance.id);
			if (old != null)
			{
				Leave(player, old, null, AllianceMembershipRequestTO.AllianceMembershipStatus.LEAVE, null);
			}
			Alliance alliance = alliances.Create(name, player.State.profile.faction);
			Join(player, alliance, data.allianceCreatorRole);
			return Info(alliance);
		}

		/// <summary>
		/// An open alliance lets the player in at once; a closed one holds the request for its
		/// members to answer. Without such an alliance there is no answer.
		/// </summary>
		private RespRequestMembership RequestMembership(Player player, Alliance alliance, string comment)
		{
			if (alliance == null)
			{
				return null;
			}
			AllianceMembershipRequestTO request = Membership(AllianceMembershipRequestTO.AllianceMembershipStatus.PENDING_APPROVAL, alliance, player, null, comment);
			player.State.membershipRequest = request;
			if (alliance.Info.type == AllianceTO.AllianceType.OPEN)
			{
				alliance.Approved.Add(player.Clide);
				Notify(player, Membership(AllianceMembershipRequestTO.AllianceMembershipStatus.APPROVED, alliance, player, null, comment));
			}
			else
			{
				alliance.Requests[player.Clide] = request;
				NotifyMembers(alliance, null, request);
			}
			return new RespRequestMembership { status = RespRequestMembership.RequestMembershipStatus.Success };
		}

		private void CancelMembership(Player player, Alliance alliance)
		{
			player.State.membershipRequest = null;
			if (alliance != null && alliance.Requests.Remove(player.Clide))
			{
				NotifyMembers(alliance, null, Membership(AllianceMembershipRequestTO.AllianceMembershipStatus.CANCELLED, alliance, player, null, null));
			}
		}

		private void ApproveMembership(Player player, Alliance alliance, ReqApproveMembership answer)
		{
			Player applicant = players.FindByClide(answer.clide);
			if (applicant == null || !alliance.Requests.Remove(answer.clide))
			{
				return;
			}
			if (answer.approved)
			{
				alliance.Approved.Add(answer.clide);
			}
			applicant.State.membershipRequest = Membership(answer.approved ? AllianceMembershipRequestTO.AllianceMembershipStatus.APPROVED : AllianceMembershipRequestTO.AllianceMembershipStatus.REJECTED,
				alliance, applicant, player, answer.comment);
			Notify(applicant, applicant.State.membershipRequest);
		}

		/// <summary>
		/// An approved player joins (leaving their alliance before, if any); others get nothing.
		/// </summary>
		private AllianceTO ClaimMembership(Player player, Alliance alliance)
		{
			if (alliance == null || !alliance.Approved.Remove(player.Clide))
			{
				return null;
			}
			Alliance old = alliances.Find(player.State.alliance == null ? null : player.State.alliance.id);
			if (old != null)
			{
				Leave(player, old, null, AllianceMembershipRequestTO.AllianceMembershipStatus.LEAVE, null);
			}
			player.State.membershipRequest = null;
			Join(player, alliance, data.allianceDefaultRole);
			NotifyMembers(alliance, null, Membership(AllianceMembershipRequestTO.AllianceMembershipStatus.JOINED, alliance, player, null, null));
			return Info(alliance);
		}

		private void Join(Player player, Alliance alliance, string role)
		{
			alliance.Members.Add(player.Clide);
			alliance.Roles[player.Clide] = role;
			player.State.alliance = alliance.Info;
			player.State.profile.allianceRole = role;
		}

		/// <summary>
		/// The player leaves (or is kicked by another member); a named successor takes the
		/// leaver's role. The last one out closes the alliance.
		/// </summary>
		private void Leave(Player player, Alliance alliance, string successor, AllianceMembershipRequestTO.AllianceMembershipStatus status, Player by)
		{
			AllianceMembershipRequestTO departure = Membership(status, alliance, player, by, null);
			player.Notifications.RemoveAll(n => n.membership != null && n.membership.allianceId == alliance.Info.id);
			string role = alliance.Roles[player.Clide];
			alliance.Members.Remove(player.Clide);
			alliance.Roles.Remove(player.Clide);
			player.State.alliance = null;
			player.State.profile.allianceRole = string.Empty;
			if (!string.IsNullOrEmpty(successor) && alliance.Members.Contains(successor))
			{
				SetRole(alliance, successor, role, player);
			}
			if (alliance.Members.Count == 0)
			{
				alliances.Remove(alliance);
				return;
			}
			if (by != null)
			{
				Notify(player, departure);
			}
			NotifyMembers(alliance, null, departure);
		}

		private bool SetRole(Alliance alliance, string clide, string role, Player by)
		{
			Player member = players.FindByClide(clide);
			if (member == null || !alliance.Members.Contains(clide) || string.IsNullOrEmpty(role))
			{
				return false;
			}
			alliance.Roles[clide] = role;
			member.State.profile.allianceRole = role;
			NotifyMembers(alliance, null, Membership(AllianceMembershipRequestTO.AllianceMembershipStatus.ROLE_CHANGE, alliance, member, by, null));
			return true;
		}

		private AllianceMembershipRequestTO Membership(AllianceMembershipRequestTO.AllianceMembershipStatus status, Alliance alliance, Player player, Player by, string comment)
		{
			string role;
			return new AllianceMembershipRequestTO
			{
				status = status,
				allianceId = alliance.Info.id,
				allianceName = alliance.Info.name,
				allianceFlag = alliance.Info.flag,
				clide = player.Clide,
				playerName = player.State.profile.name,
				role = alliance.Roles.TryGetValue(player.Clide, out role) ? role : string.Empty,
				comment = comment ?? string.Empty,
				alliancePlayerName = by == null ? string.Empty : by.State.profile.name,
				alliancePlayerRole = by == null ? string.Empty : by.State.profile.allianceRole,
				timestamp = Players.Now()
			};
		}

		private void InfoUpdated(Alliance alliance, Player by)
		{
			alliance.Info.modifyTime = (ulong)Players.Now();
			foreach (string clide in alliance.Members.Where(clide => clide != by.Clide))
			{
				players.Notify(players.FindByClide(clide), new NotificationTO { type = NotificationType.ALLIANCE_INFO_UPDATED, allianceInfoUpdated = Info(alliance) });
			}
		}

		private void Notify(Player player, AllianceMembershipRequestTO membership)
		{
			players.Notify(player, new NotificationTO { type = NotificationType.MEMBERSHIP, membership = membership });
		}

		private void NotifyMembers(Alliance alliance, Player except, AllianceMembershipRequestTO membership)
		{
			foreach (string clide in alliance.Members.Where(clide => except == null || clide != except.Clide))
			{
				Notify(players.FindByClide(clide), membership);
			}
		}

		private AllianceTO Info(Alliance alliance)
		{
			return Leaderboards.Info(alliance, players);
		}

		private AllianceMemberTO[] Members(Alliance alliance)
		{
			if (alliance == null)
			{
				return new AllianceMemberTO[0];
			}
			return alliance.Members.Select(clide =>
			{
				Player member = players.FindByClide(clide);
				return new AllianceMemberTO
				{
					clide = clide,
					name = member.State.profile.name,
					role = alliance.Roles[clide],
					flag = member.State.profile.flag,
					honor = Leaderboards.Honour(member)
				};
			}).ToArray();
		}

		private static AllianceProjectStatusTO Project(Alliance alliance, string templateId)
		{
			AllianceProjectStatusTO project;
			if (!alliance.Projects.TryGetValue(templateId, out project))
			{
				project = new AllianceProjectStatusTO { projectTemplateId = templateId };
				alliance.Projects[templateId] = project;
			}
			return project;
		}

		/// <summary>
		/// The account attacked least so far out of every other account outside the attacker's
		/// alliance; with none, a new account starting as the data file's player. It is kept as
		/// found for the battle's replay; a points-event battle is worth the data's event points.
		/// </summary>
		private PlayerToAttackTO Opponent(Player attacker, Alliance mine, BattleType type, string battleZoneId, BattleSetupTO setup)
		{
			Player defender = players.All()
				.Where(player => player != attacker && (mine == null || !mine.Members.Contains(player.Clide)))
				.OrderBy(player => battles.All().Count(battle => battle.Result.defenderClide == player.Clide))
				.ThenBy(player => player.Clide, StringComparer.Ordinal)
				.FirstOrDefault() ?? players.Create(null);
			string battleId = Players.NewId();
			return new PlayerToAttackTO
			{
				battleId = battleId,
				battleType = type,
				battleZoneId = battleZoneId ?? string.Empty,
				eventPointsOnWin = type == BattleType.POINTS_EVENT ? data.eventPointsOnWin : 0,
				player = battles.Found(battleId, defender.State),
				villageSnapshotTimestamp = Players.Now(),
				initialBattleSetup = setup
			};
		}

		private PlayerToAttackTO Found(Player attacker, PlayerToAttackTO opponent)
		{
			if (opponent != null)
			{
				lastFound[attacker.Clide] = opponent;
			}
			return opponent;
		}

		/// <summary>
		/// Keeps the battle with the defender's village as it is now, and tells the defender.
		/// </summary>
		private void SaveBattle(Player attacker, BattleResultTO result)
		{
			Player defender = players.FindByClide(result.defenderClide);
			battles.Save(result, defender == null ? null : defender.State);
			if (defender != null && defender != attacker)
			{
				players.Notify(defender, new NotificationTO { type = NotificationType.BATTLE_RESULT, battleResult = result });
			}
		}

		/// <summary>
		/// Hands the message to everyone who reads its channel, the sender too: the alliance's
		/// members for alliance chat, the recipient and the sender for a whisper, every player
		/// for the open channels.
		/// </summary>
		private void Chat(Player sender, Alliance mine, ReqSendChat message)
		{
			IEnumerable<Player> readers;
			switch (message.scope)
			{
				case ChatTO.Scope.ALLIANCE:
				case ChatTO.Scope.ALLIANCE_APPLICATION:
					readers = mine == null ? new Player[0] : mine.Members.Select(players.FindByClide);
					break;
				case ChatTO.Scope.WHISPER:
					readers = new[] { sender, players.FindByClide(message.recipientClide) }.Where(player => player != null);
					break;
				default:
					readers = players.All();
					break;
			}
			ChatTO chat = new ChatTO
			{
				id = Players.NewId(),
				scope = message.scope,
				senderClide = sender.Clide,
				senderName = sender.State.profile.name,
				senderFlag = sender.State.profile.flag,
				recipientClide = message.recipientClide,
				message = message.message,
				actions = message.actions
			};
			foreach (Player reader in readers)
			{
				players.Notify(reader, new NotificationTO { type = NotificationType.CHAT, chat = chat });
			}
		}

		/// <summary>
		/// A contest is started once for its owner (the alliance for a kingdom league, else the
		/// player): it enters the first stage its template names beyond none, when the server's
		/// config has the template, until the stage's time is up, with a node to take from each
		/// rival. Starting it again answers the one already running; paying to skip it ends it.
		/// </summary>
		private RespStartContest StartContest(string owner, string contestId, IEnumerable<Player> rivals)
		{
			ContestTO contest;
			if (contests.TryGetValue(owner + "/" + contestId, out contest))
			{
				return new RespStartContest { status = StartStatus.alreadyStarted, contest = contest };
			}
			ContestTemplate template = configs.Game == null ? null : configs.Game.GetContestTemplateById(contestId);
			ContestStage stage = template == null ? null : Array.Find(template.stages, s => s.type != ContestStageType.NONE);
			contest = new ContestTO { contestId = contestId, stageId = stage == null ? string.Empty : stage.id };
			if (stage != null && stage.durationSeconds > 0)
			{
				contest.stageEndTime = Players.Now() + stage.durationSeconds * 1000L;
			}
			contest.nodes = rivals.Select((rival, i) => new WarNodeTO { nodeId = "node-" + (i + 1), clide = rival.Clide }).ToArray();
			contests[owner + "/" + contestId] = contest;
			return new RespStartContest { status = StartStatus.started, contest = contest };
		}

		/// <summary>
		/// The accounts outside the player's alliance, in the order they were made.
		/// </summary>
		private IEnumerable<Player> Rivals(Player player, Alliance mine)
		{
			return players.All().Where(other => other != player && (mine == null || !mine.Members.Contains(other.Clide))).ToList();
		}

		private RespRedeemPromoCode.RedeemPromoCodeResult Redeem(Player player, string code)
		{
			HashSet<string> redeemed;
			if (!redeemedCodes.TryGetValue(player.Clide, out redeemed))
			{
				redeemed = new HashSet<string>();
				redeemedCodes[player.Clide] = redeemed;
			}
			if (Array.IndexOf(data.promoCodes, code) < 0 || !redeemed.Add(code))
			{
				// The records name only success; any other value is a refusal to the client.
				return default(RespRedeemPromoCode.RedeemPromoCodeResult);
			}
			return RespRedeemPromoCode.RedeemPromoCodeResult.RESULT_SUCCESS;
		}

		/// <summary>
		/// The player as it is now, apart from the one kept.
		/// </summary>
		private static PlayerTO Copy(Player player)
		{
			return player == null ? null : ProtoItem.FromBytes<PlayerTO>(player.State.ToBytes());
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
