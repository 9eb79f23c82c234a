/*
 * Runs configured world triggers when matching world events happen in a tile world, and keeps a
 * set of named float variables. SetWorld clears all triggers and registers one callback per
 * trigger in the world setup; when a callback fires, it checks that trigger's requirements and
 * runs its actions. Tick raises the level-start game event once the transition has faded out,
 * subscribes to owner kill notifications on its first call, and raises tick events on a fixed
 * interval. The public Trigger and Handle methods each build a predicate over events and pass it
 * to RunMatching, which fires each matching trigger at most once per call.
 */
using com.torvinex.wolf.config;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class WorldTriggers : TileWorldComponent
{
	public delegate void WorldTriggerDelegate(WorldEvent worldEvent, object context);

	/// <summary>
	/// Pairs a callback with the events it listens for and an opaque context that is handed back to
	/// the callback when it fires.
	/// </summary>
	struct Trigger
	{
		public readonly List<WorldEvent> Events;
		public readonly WorldTriggerDelegate Action;
		public readonly object Context;

		public Trigger(WorldTriggerDelegate action, IEnumerable<WorldEvent> events, object context)
		{
			Action = action;
			// The sequence is copied into a new list here, so later changes to the caller's
			// collection do not affect this trigger.
			Events = new List<WorldEvent>(events);
			Context = context;
		}
	}

	private delegate bool TriggerMatcher(WorldEvent e);

	/// <summary>
	/// Measured in the same units as the deltaTime passed to Tick.
	/// </summary>
	private const float TICK_TRIGGER_INTERVAL = 5f;

	private float timeLeftForTickTrigger;

	private Dictionary<string, float> variables = new Dictionary<string, float>();

	private List<Trigger> triggers = new List<Trigger>();

	private bool inited;
	private bool initTriggered;

	private static TriggerMatcher WorldBuildingCompleteMatcher = (WorldEvent a) => a is WorldBuildingCompleteEvent;

	/// <summary>
	/// Raised with the deploy id before any deploy triggers run.
	/// </summary>
	public event Action<string> EntityDeployed;

	public override void SetWorld (TileWorld world)
	{
		base.SetWorld (world);
		timeLeftForTickTrigger = TICK_TRIGGER_INTERVAL;
		// Removes every trigger, including ones registered by other callers, before the setup
		// triggers are added again.
		ClearTriggers ();

		foreach (var trigger in world.Setup.Triggers)
		{
			// Each closure gets its own copy of the loop variable, so each callback tests and runs
			// its own trigger.
			var t = trigger;

			this.AddTrigger (
				(e, a) =>
				{
					this.TryTrigger (t);
				},
				trigger.events);
		}


	}

	public override void Tick (float deltaTime)
	{
		base.Tick (deltaTime);

		// If the campaign node has a start dialog and prompts are available, levelstart is held
		// back until the dialog's completion callback.
		if (!initTriggered && Transition.State == TranstionState.FadedOut)
		{
			bool done = false;
			var worldSetup = this.World.Setup;
			var campaignNode = worldSetup.GetCampaignNode ();
			if (campaignNode != null && campaignNode.startDialog != null && Session.Instance.Prompts != null)
			{
				Session.Instance.Prompts.RunDialogDirect (campaignNode.startDialog, delegate() {
					this.TriggerGameEvent (WorldGameEventType.levelstart);
				});
				done = true;
			}

			// Set before the dialog finishes, so a pending dialog cannot start this block a second
			// time.
			initTriggered = true;

			if (!done)
				this.TriggerGameEvent (WorldGameEventType.levelstart);
			
		}


		// Kill handlers are attached only once, on the first Tick, and are never removed.
		if (!inited)
		{
			inited = true;
			foreach (var owner in World.Owners.AllOwners)
			{
				owner.OwnedEntityKilled += (TileEntity entity) =>
				{
					this.HandleOwnedEntityKilled (entity);
				};
			}
		}

		// The timer resets to the full interval rather than carrying the overshoot. For example,
		// from 0.1 left, a 0.5 frame gives -0.4, fires one tick event, and resets to 5, so a long
		// frame fires at most once.
		timeLeftForTickTrigger -= deltaTime;
		if (timeLeftForTickTrigger <= 0f)
		{
			this.RunMatching ((a) => a is WorldTickEvent);
			timeLeftForTickTrigger = TICK_TRIGGER_INTERVAL;
		}

	}


	public void AddTrigger (WorldTriggerDelegate action, WorldEvent worldEvent, object context = null)
	{
		this.AddTrigger (action, new WorldEvent[] { worldEvent }, context);
	}

	public void AddTrigger (WorldTriggerDelegate action, IEnumerable<WorldEvent> worldEvents, object context = null)
	{
		this.triggers.Add (new Trigger (action, worldEvents, context));
	}

	public void RemoveTrigger (WorldTriggerDelegate action)
	{
		// Matches triggers by delegate equality, so the same delegate passed to AddTrigger must be
		// passed here.
		this.triggers.RemoveAll ((a) => a.Action == action);
	}

	public void ClearTriggers ()
	{
		this.triggers.Clear ();
	}

	/// <summary>
	/// A variable action changes the variable of the world being played.
	/// </summary>
	public static void RegisterActions (SessionActions actions)
	{
		// The action is ignored when there is no primary world.
		actions.Handle<WorldVariableAction> (action =>
		{
			if (TileWorld.Primary != null)
				TileWorld.Primary.Triggers.WorldVariableAction (action);
		});
	}

	public void WorldVariableAction (WorldVariableAction action)
	{
		// A missing key starts at 0. For example, adding 3 to a new key gives 3, and max with 2
		// then keeps 3. With any other mode, the value is written back unchanged.
		var current = this.GetVariable (action.key);
		var old = current;
		if (action.mode == WorldVariableMode.add)
			current += action.value;
		else if (action.mode == WorldVariableMode.set)
			current = action.value;
		else if (action.mode == WorldVariableMode.max)
			current = Mathf.Max (current, action.value);
		variables [action.key] = current;
		Logger.InfoCh ("actions", "Variable " + action.key + ": " + old + " -> " + current);
	}

	public float GetVariable (string key)
	{
		if (variables.ContainsKey (key))
			return variables [key];
		return 0;
	}

	public void OnContextEvaluated ()
	{
		this.RunMatching ((e) => e is EvaluateContextEvent);
	}


	public void TriggerDeployEvent (bool isSpell, string id, bool inModel)
	{
		Logger.LogCh ("actions", "TriggerDeployEvent isSpell:" + isSpell + " id:" + id);
		if (this.EntityDeployed != null)
		{
			EntityDeployed (id);
		}

		// Matches when worldBound equals inModel and isSpell matches or is left open. An empty
		// deployId matches any id.
		this.RunMatching ((e) => e is WorldDeployEvent && 
			((WorldDeployEvent)e).worldBound == inModel && 
			ConfigUtils.MatchesBooleanOrDontCare (isSpell, ((WorldDeployEvent)e).isSpell) && 
			(string.IsNullOrEmpty (((WorldDeployEvent)e).deployId) || ((WorldDeployEvent)e).deployId == id));
	}

	public void TriggerGameEvent (WorldGameEventType type)
	{
		Logger.LogCh ("actions", "TriggerGameEvent: " + type);
		this.RunMatching ((e) => e is WorldGameEvent && ((WorldGameEvent)e).type == type);
	}

	public void HandleManaChangeEvent (int newMana)
	{
		Logger.LogCh ("actions", "TriggerManaChangeEvent: ");
		this.RunMatching ((e) =>
		{
			var manaEvent = e as WorldManaChangeEvent;
			// A null range never matches, and both bounds count as a match.
			return manaEvent != null && manaEvent.newMana != null && manaEvent.newMana.InRangeInclusive (newMana);
		});
	}

	public void TriggerSelectedEvent (EntitySelectable selectable)
	{
		if (selectable != null)
		{
			this.RunMatching ((e) => e is WorldEntityEvent && ((WorldEntityEvent)e).type == EntityEventType.selected && 
				selectable.Entity.Matches (((WorldEntityEvent)e).selector));
		}
	}

	public void TriggerDefensiveSpawnedEvent (TileEntity entity)
	{
		if (entity != null)
			RunMatching ((e) => e is WorldEntityEvent && 
					((WorldEntityEvent) e).type == EntityEventType.defensiveSpawned && 
					entity.Matches (((WorldEntityEvent) e).selector)
			);
	}

	public void TriggerBuildingCompleteEvent ()
	{
		this.RunMatching (WorldBuildingCompleteMatcher);
	}

	public void TriggerBackFromBattleEvent (bool won)
	{
		this.RunMatching ((a) => a is WorldBackFromBattleEvent && (a as WorldBackFromBattleEvent).won == won);
	}

	private void HandleOwnedEntityKilled (TileEntity entity)
	{
		this.RunMatching ((e) => e is WorldEntityEvent && ((WorldEntityEvent)e).type == EntityEventType.entityDestroyed &&
			entity.Matches (((WorldEntityEvent)e).selector));
	}

	private void RunMatching (TriggerMatcher matcher)
	{
		// Stops at the first matching event of each trigger, so a trigger fires at most once per
		// call and receives that event.
		for (int i = 0; i < this.triggers.Count; i++)
		{
			var trigger = this.triggers [i];
			var events = trigger.Events;
			for (int j = 0; j < events.Count; j++)
			{
				var worldEvent = events [j];
				if (matcher (worldEvent))
				{
					trigger.Action (worldEvent, trigger.Context);
					break;
				}
			}
		}
	}

	private void TryTrigger (WorldTrigger trigger)
	{
		var rc = Session.Instance.RequirementContext;
		var reqOk = true;
		// A failing single requirement skips the list. Otherwise every non-null entry in the list
		// must pass, and a trigger with neither requirement always runs.
		if (trigger.requirement != null && !BasePredicate.Create (trigger.requirement).Evaluate (rc))
			reqOk = false;
		else if (trigger.requirementList != null)
		{
			foreach (var req in trigger.requirementList)
			{
				if (req != null && !BasePredicate.Create (req).Evaluate (rc))
				{
					reqOk = false;
					break;
				}
			}
		}

		if (reqOk)
		{
			Logger.LogCh ("tileworld", "WorldTrigger triggered: " + trigger.name);
			// Uses an empty string when the id is null. The progress value is the trigger's
			// position in the setup array.
			var armyClide = this.World.DefensiveOwner.PlayerInfo.Clide ?? string.Empty;
			Analytics.TrackEvent ("tutorialgroup.action",
				new Dictionary<string, string> ()
				{ 
					{ "ig_item_group",		"lvl_" + armyClide }, 
					{ "ig_item",				trigger.name }, 
					{ "ig_progress",		ArrayUtils.IndexOf<WorldTrigger> (this.Setup.Triggers, trigger).ToString () } 
				});
			Session.Instance.Actions.Run (trigger.actions);
		}
	}
}
