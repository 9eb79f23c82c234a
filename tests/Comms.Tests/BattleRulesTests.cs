/*
 * Checks the rules battles rest on in battles built from the rival's layout and ticked by hand,
 * with no views or server. Every test builds its own world through NewBattle, so no world is
 * shared between tests. Deploy places the squad's first troop the way a tap does and runs one tick
 * so the troop exists. Tick and RunToTheEnd move time forward in whole steps of the world's
 * TickDeltaTime. The replay test records a battle, builds a second world from the recorded result,
 * and compares the two.
 */
using System.Linq;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using UnityEngine;
using Xunit;

namespace Comms.Tests
{
	/// <summary>
	/// The rules battles rest on, in worlds the game's own setups build and tick without views or a
	/// server: a replay of a battle plays out as the battle did, abilities only reach the targets
	/// they allow, effects end when their time runs out, troops land only away from buildings.
	/// </summary>
	[Collection("game")]
	public class BattleRulesTests : GameTest
	{
		/// <summary>
		/// Runs before every test. It makes the session headless and builds the game and language
		/// config handles from Config.Root. It then creates a session with a user profile, which
		/// the world setups below draw their config from.
		/// </summary>
		public BattleRulesTests()
		{
			Session.IsHeadless = true;
			Config.GameHandle = new GameConfigHandle(Config.Root);
			Config.LangHandle = new LangConfigHandle(Config.Root);
			Session.Create().InitUserProfile();
		}

		[Fact]
		public void AReplayOfABattlePlaysOutAsTheBattleDid()
		{
			PVPWorldSetup setup;
			TileWorld battle = NewBattle(out setup);
			Deploy(battle, 24f, 11f);
			RunToTheEnd(battle);
			BattleResultTO result = setup.PopulateToBattleResult(battle);

			// The replay is built from the same layout, the recorded result and the same troop
			// levels. It receives no live input, so whatever it does comes from the recorded
			// inputs in the result.
			TileWorld replay = new TileWorld(new ReplayWorldSetup(setup.Layout, result, setup.GetTroopLevelsTO()));
			RunToTheEnd(replay);

			// Asks for more than zero destruction so the test cannot pass on two battles in which
			// nothing happened.
			Assert.True(battle.BattleDirector.GetDestructionDonePercent() > 0);
			Assert.Equal(battle.BattleDirector.GetDestructionDonePercent(), replay.BattleDirector.GetDestructionDonePercent());
			// Equal debug logs show that every step matched, not just the final score.
			Assert.Equal(battle.WorldSession.GetDebugLog(), replay.WorldSession.GetDebugLog());
			// The validator must accept the recorded result against the setup that produced it.
			Assert.True(BattleValidator.ReportResult(result, setup));
		}

		[Fact]
		public void AbilitiesReachOnlyTheTargetsTheyAllow()
		{
			PVPWorldSetup setup;
			TileWorld battle = NewBattle(out setup);
			TileEntity troop = Deploy(battle, 24f, 11f);
			TileEntity castle = Building(battle, "castle-1");
			TileEntity mine = Building(battle, "goldmine-1");
			// The castle's cannon is looked up by id. The troop's strike is the first combat
			// ability on its template.
			AbilityTemplate cannon = Config.Shared.GetAbilityById("castle-cannon");
			AbilityTemplate strike = troop.Template.combatAbilities.abilities[0];

			// The cannon may hit an enemy troop but not the mine, which belongs to the castle's
			// own side.
			Assert.True(castle.Abilities.CanCastToTarget(troop, cannon));
			Assert.False(castle.Abilities.CanCastToTarget(mine, cannon));
			Assert.True(troop.Abilities.CanCastToTarget(mine, strike));
			// Owner rules are checked on their own: the castle is never an enemy to itself, it
			// matches Self, and the mine does not match Self.
			Assert.False(castle.Abilities.MatchesTargetOwnerRequirements(castle, new[] { AbilityTargets.Enemy }));
			Assert.True(castle.Abilities.MatchesTargetOwnerRequirements(castle, new[] { AbilityTargets.Self }));
			Assert.False(castle.Abilities.MatchesTargetOwnerRequirements(mine, new[] { AbilityTargets.Self }));
		}

		[Fact]
		public void AnEffectEndsWhenItsTimeRunsOut()
		{
			PVPWorldSetup setup;
			TileWorld battle = NewBattle(out setup);
			TileEntity troop = Deploy(battle, 24f, 11f);
			EffectTemplate slow = Config.Shared.GetEffectTemplateById("cannon-slow");

			// Casting the effect on the troop itself puts it on the troop's effect list. Single
			// fails if the effect shows up twice.
			battle.EffectsCaster.SelfCast(troop, slow);
			EntityEffect effect = troop.Effects.List.Single(e => e.EffectTemplate == slow);
			// The slow starts at 2 seconds, compared to 3 decimal places.
			Assert.Equal(2f, effect.timeLeft, 3);

			// After 1.9 seconds the effect is still on the list. Another 0.2 seconds makes 2.1 in
			// all, past its 2 seconds, so it must be gone.
			Tick(battle, 1.9f);
			Assert.Contains(effect, troop.Effects.List);
			Tick(battle, 0.2f);
			Assert.DoesNotContain(effect, troop.Effects.List);
		}

		[Fact]
		public void TroopsLandOnlyAwayFromBuildings()
		{
			PVPWorldSetup setup;
			TileWorld battle = NewBattle(out setup);
			// The deployability map is read directly, without going through input.
			DeployabilityMap map = battle.FindComponent<DeployabilityMap>();
			TroopTemplate troop = setup.GetOffensiveTroops()[0];

			// The castle stands on 10..13 by 10..13, the mine on 16..18 by 10..12.
			Assert.False(map.CanDeployAt(11, 11));
			// Column 14 is just past the castle's last column 13, and row 13 is just past the
			// mine's last row 12. Both are refused, so the refused area reaches beyond a
			// building's own tiles.
			Assert.False(map.CanDeployAt(14, 11));
			Assert.False(map.CanDeployAt(17, 13));
			// Tile 24,11 is clear of both buildings. The other tests deploy there too.
			Assert.True(map.CanDeployAt(24, 11));
			// The point 12,12 lies inside the castle. The input layer must still find a nearby
			// spot, and that spot must pass the same map check.
			Vector2? near = battle.Inputs.GetDeployablePositionNear(12f, 12f, troop);
			Assert.True(near.HasValue);
			Assert.True(map.CanDeployAt((int)near.Value.x, (int)near.Value.y));
		}

		[Fact]
		public void ADuplicatedLayoutIdIsReassignedToAFreeOne()
		{
			// Two of the three layout entries share id 2.
			VillageLayout layout = new VillageLayout { entities = new[] {
				new LayoutEntity { id = 1, entityId = "castle-1", type = LayoutEntityType.BUILDING, x = 10, y = 10 },
				new LayoutEntity { id = 2, entityId = "goldmine-1", type = LayoutEntityType.BUILDING, x = 16, y = 10 },
				new LayoutEntity { id = 2, entityId = "goldmine-1", type = LayoutEntityType.BUILDING, x = 22, y = 14 },
			} };
			// The world is built straight from the PvP setup without keeping the setup, since only
			// the entities are checked.
			TileWorld battle = new TileWorld(PVPWorldSetup.Create(new PlayerToAttackTO
			{
				battleId = "rules",
				player = new PlayerTO { villageLayout = layout, profile = new ProfileTO { name = "Rival", level = 1 } }
			}));

			// Only entities with a building template are counted.
			var ids = battle.Entities.Entities.Where(e => e.TemplateAsBuilding != null).Select(e => e.Id).ToList();
			Assert.Equal(3, ids.Count);
			// Three distinct ids among three buildings show that the second id 2 was given a
			// different, unused id.
			Assert.Equal(3, ids.Distinct().Count());
		}

		private static TileWorld NewBattle(out PVPWorldSetup setup)
		{
			// The rival defends the default village's campaign layout, with a fixed battle id,
			// name and level.
			CampaignLevel village = Config.Shared.GetCampaignLevelById(Config.GetDefaultVillageId());
			setup = PVPWorldSetup.Create(new PlayerToAttackTO
			{
				battleId = "rules",
				player = new PlayerTO { villageLayout = village.layout, profile = new ProfileTO { name = "Rival", level = 1 } }
			});
			return new TileWorld(setup);
		}

		/// <summary>
		/// The squad's first troop, deployed as the player's tap does, and ticked until it stands in
		/// the world.
		/// </summary>
		private static TileEntity Deploy(TileWorld world, float x, float y)
		{
			// The first offensive troop in the setup, which is the same troop NewBattle's squad
			// offers.
			TroopTemplate troop = world.Setup.GetOffensiveTroops()[0];
			Vector2? position = world.Inputs.GetDeployablePositionNear(x, y, troop);
			Assert.True(position.HasValue);
			// Input is queued as a deploy of one troop at the position found. It is applied only
			// when the world ticks.
			world.InputProvider.AddTroopDeploy(position.Value.x, position.Value.y, troop, 1);
			Tick(world, world.TickDeltaTime);
			// Single also checks that the tick produced exactly one entity of that troop.
			return world.Entities.Entities.Single(e => e.Template == troop);
		}

		private static TileEntity Building(TileWorld world, string id)
		{
			return world.Entities.Entities.Single(e => e.TemplateAsBuilding != null && e.Template.id == id);
		}

		private static void Tick(TileWorld world, float seconds)
		{
			// Ticks are whole steps, so a time that is not a multiple of the step is rounded up to
			// the next step. The 0.0001 margin stops float drift from adding one extra step. For
			// example, with a step of 0.1, seconds 0.2 should run two ticks. If t only reaches
			// 0.19999 after two additions, t < 0.2 alone would still be true and a third tick
			// would run.
			for (float t = 0f; t < seconds - 0.0001f; t += world.TickDeltaTime)
			{
				world.Tick(world.TickDeltaTime);
			}
		}

		private static void RunToTheEnd(TileWorld world)
		{
			// The loop stops after 20000 ticks, so a battle that never ends fails the assert below
			// instead of hanging the run.
			for (int i = 0; i < 20000 && world.BattleDirector.Stage < BattleDirectorStage.POST_BATTLE; i++)
			{
				world.Tick(world.TickDeltaTime);
			}
			Assert.True(world.BattleDirector.Stage >= BattleDirectorStage.POST_BATTLE);
		}
	}
}
