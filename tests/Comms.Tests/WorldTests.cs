/*
 * Drives the game through its worlds with no views: each test instance starts the server and the
 * game, then issues commands and waits with RunUntil until the client world or the server's state
 * shows the result. FightAPvPBattle is shared by the PvP and replay tests. It fetches an opponent
 * through the server command, moves the session to a PVPWorldSetup, lands one troop with Deploy
 * and waits until the battle ends and the server holds its save. The replay test then replays that
 * save and compares its destruction and the deterministic part of its debug log. Building finds a
 * building by template id, and ServerGold reads the server's copy of the gold.
 */
using System;
using System.Linq;
using comms;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using gameserver;
using UnityEngine;
using Xunit;

namespace Comms.Tests
{
	/// <summary>
	/// The worlds as the game travels to them, headless (no views), after the start-up has reached
	/// the home world against the game server stand-in: the home village, a harvest, a PvP battle
	/// against an opponent the server finds and its save, the replay of that battle, a campaign
	/// battle and its save, a visit to another base.
	/// </summary>
	[Collection("game")]
	public class WorldTests : GameTest
	{
		public WorldTests()
		{
			// Headless is set before anything starts, so the game that StartGame brings up runs
			// without views.
			Session.IsHeadless = true;
			timeout = 60;
			StartServer();
			// xUnit does not dispose an instance whose constructor threw, so Dispose is called
			// here before the same exception is rethrown.
			try
			{
				StartGame();
			}
			catch
			{
				Dispose();
				throw;
			}
		}

		[Fact]
		public void TheHomeWorldHoldsTheStartingPlayersVillage()
		{
			TileWorld home = Profile.World;

			// Right after start-up, the profile's world is the primary world.
			Assert.Same(home, TileWorld.Primary);
			Assert.NotNull(Building(home, "castle-1").FindComponent<EntityBuilding>());
			Assert.NotNull(Building(home, "goldmine-1").FindComponent<ResourceHarvestEntity>());
			// The home world has an editor; the visit test checks that a visited world has none.
			Assert.NotNull(home.Editor);
		}

		[Fact]
		public void HarvestingTheMineGivesWhatItMadeAndTellsTheServer()
		{
			UserProfile profile = Profile;
			ResourceHarvestEntity mine = Building(profile.World, "goldmine-1").FindComponent<ResourceHarvestEntity>();
			// Backdating the last harvest by 100 seconds gives the mine production to hand over.
			DateTime start = ServerTime.Instance.GetCurrentTime().AddSeconds(-100);
			mine.lastHarvestTime = start;
			int before = profile.Resources.Get(ResourceType.GOLD);

			HarvestResourceCommand.CreateAndEnqueue(mine);
			// The harvest is done once the command has moved lastHarvestTime off the backdated
			// value.
			RunUntil(() => mine.lastHarvestTime != start);
			// Production is floor(elapsed seconds × rate). For example, 100.4 s at 0.5 per second
			// gives floor(50.2) = 50.
			int made = (int)Math.Floor((mine.lastHarvestTime - start).TotalSeconds * mine.TemplateAsBuilding.productionResourcePerSec);
			// The server's gold is updated separately from the client's, so the test waits until
			// it matches as well.
			RunUntil(() => ServerGold() == before + made);

			Assert.True(made >= 50);
			Assert.Equal(before + made, profile.Resources.Get(ResourceType.GOLD));
			// Nothing is left to harvest at the new harvest time.
			Assert.Equal(0, mine.GetResourceAmountForTime(mine.lastHarvestTime, true));
		}

		[Fact]
		public void APvPBattleAgainstAnOpponentFromTheServerIsFoughtAndSaved()
		{
			string battleId = FightAPvPBattle();

			BattleResultTO saved = server.SavedBattles().Single(b => b.battleId == battleId);
			Assert.True(saved.destruction > 0);
			// The saved destruction, cast to int, must match the percentage of the battle that was
			// just fought.
			Assert.Equal(TileWorld.Primary.BattleDirector.GetDestructionDonePercent(), (int)saved.destruction);
			Assert.NotEmpty(saved.replay.inputs);
		}

		[Fact]
		public void AReplayOfASavedBattleReachesTheSameResult()
		{
			string battleId = FightAPvPBattle();
			BattleResultTO saved = server.SavedBattles().Single(b => b.battleId == battleId);

			// The replay is requested by the saved battle's id, attacker and battle type.
			ReplayAttackCommand.StartCoroutine(new BattleReplayId { AttackClide = saved.attackerClide, ReplayId = battleId, battleType = saved.type });
			RunUntil(() => TileWorld.Primary.Setup is ReplayWorldSetup && WorldView.IsReady() && WorldView.Current.World == TileWorld.Primary);
			// The replay world is taken only after the wait, so the later checks use it and not
			// the earlier battle.
			TileWorld replay = TileWorld.Primary;
			RunUntil(() => replay.BattleDirector.Stage >= BattleDirectorStage.POST_BATTLE);

			Assert.Equal((int)saved.destruction, replay.BattleDirector.GetDestructionDonePercent());
			// Non-deterministic entries are stripped from both logs, so only the deterministic
			// trace must match.
			Assert.Equal(WorldSession.StripNonDeterministicLog(saved.debugInfo), WorldSession.StripNonDeterministicLog(replay.WorldSession.GetDebugLog()));
		}

		[Fact]
		public void ACampaignBattleIsFoughtAndSaved()
		{
			CampaignGroup outskirts = Config.Shared.GetCampaignGroupById("outskirts");
			PlayerCampaignNode node = Profile.Campaign.FindGroup(outskirts, true).GetCurrentNode();

			StartCampaignCommand.StartCoroutine(node);
			RunUntil(() => TileWorld.Primary.Setup is CampaignWorldSetup && WorldView.IsReady() && WorldView.Current.World == TileWorld.Primary);
			TileWorld battle = TileWorld.Primary;
			Deploy(battle, 28f, 15f);
			RunUntil(() => battle.BattleDirector.Stage >= BattleDirectorStage.POST_BATTLE);
			// The campaign save is matched by the node's template id, because no battle id is
			// known here.
			RunUntil(() => server.SavedBattles().Any(b => b.campaignNodeId == node.NodeTemplate.id));

			BattleResultTO saved = server.SavedBattles().Single(b => b.campaignNodeId == node.NodeTemplate.id);
			Assert.True(node.Started);
			Assert.Equal(battle.BattleDirector.GetDestructionDonePercent(), (int)saved.destruction);
		}

		[Fact]
		public void VisitingAnotherBaseOpensItReadOnly()
		{
			// A new player on the server serves as the base to visit.
			Player other = server.Players.Create(null);
			TileWorld home = Profile.World;

			GetPlayerCommand.StartVisitCoroutine(other.Clide);
			RunUntil(() => TileWorld.Primary.Setup is VisitWorldSetup && WorldView.IsReady() && WorldView.Current.World == TileWorld.Primary);
			TileWorld visit = TileWorld.Primary;

			Assert.Equal(other.Clide, visit.Setup.Defender.Clide);
			Assert.NotNull(Building(visit, "castle-1"));
			// A read-only visit has no editor and no harvesters, and the profile's own world stays
			// the home world.
			Assert.Null(visit.Editor);
			Assert.DoesNotContain(visit.Entities.Entities, e => e.FindComponent<ResourceHarvestEntity>() != null);
			Assert.Same(home, Profile.World);
		}

		/// <summary>
		/// Asks the server for an opponent as the battle search does, travels to the battle, lands
		/// the squad's first troop by the opponent's mine and waits for the battle's end and save.
		/// </summary>
		private string FightAPvPBattle()
		{
			// The command type is fetched by name from the assembly that holds SaveBattleCommand
			// and created with its non-public constructor, then run as a coroutine on
			// Session.Instance.
			WolfServiceCommand find = (WolfServiceCommand)Activator.CreateInstance(typeof(SaveBattleCommand).Assembly.GetType("comms.FindPlayerToAttackPvPCommand"), true);
			WolfServiceResult found = new WolfServiceResult();
			Session.Instance.StartCoroutine(find.Execute(found));
			RunUntil(() => found.Finished);
			// The opponent's battleId is what the server's save is matched on at the end.
			PlayerToAttackTO opponent = found.Response.findPlayerToAttack.playerToAttack;

			PVPWorldSetup setup = PVPWorldSetup.Create(opponent);
			Session.Instance.Scenes.GoToWorldSetup(setup, null, null);
			// The wait compares the setup by reference, so it ends only on the world made from
			// this setup.
			RunUntil(() => TileWorld.Primary.Setup == setup && WorldView.IsReady() && WorldView.Current.World == TileWorld.Primary);
			TileWorld battle = TileWorld.Primary;
			Deploy(battle, 24f, 11f);
			RunUntil(() => battle.BattleDirector.Stage >= BattleDirectorStage.POST_BATTLE);
			RunUntil(() => server.SavedBattles().Any(b => b.battleId == opponent.battleId));
			return opponent.battleId;
		}

		private static void Deploy(TileWorld world, float x, float y)
		{
			// The first offensive troop is placed at the deployable spot nearest to (x, y). A
			// missing spot fails the assertion here, before Value could throw.
			TroopTemplate troop = world.Setup.GetOffensiveTroops()[0];
			Vector2? position = world.Inputs.GetDeployablePositionNear(x, y, troop);
			Assert.True(position.HasValue);
			world.InputProvider.AddTroopDeploy(position.Value.x, position.Value.y, troop, 1);
		}

		private static TileEntity Building(TileWorld world, string id)
		{
			// Single throws if no building, or more than one, has that template id.
			return world.Entities.Entities.Single(e => e.TemplateAsBuilding != null && e.Template.id == id);
		}

		private int ServerGold()
		{
			// Reading under the lock on server.Players keeps the read from overlapping code that
			// holds that lock while it changes player state.
			lock (server.Players)
			{
				Resource gold = Me.State.profile.resources.FirstOrDefault(r => r.type == ResourceType.GOLD);
				// A profile with no gold entry counts as 0.
				return gold == null ? 0 : gold.amount;
			}
		}
	}
}
