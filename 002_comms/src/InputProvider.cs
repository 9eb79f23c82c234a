/*
 * Base for sources of player inputs. The Add methods fire a deploy trigger where one applies, wrap
 * the request in a PlayerInputTO and pass it to the subclass's AddInput. Each tick, Tick asks the
 * subclass for the inputs due at the current tick number. It shows them to every BaseInputRecorder
 * before and after, and hands each one in order to the world's InputProcessor. Subclasses decide
 * where inputs come from and how they are buffered.
 */
using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
public abstract class InputProvider : TileWorldComponent
{
	protected int squadIndex;

	private int inputsCount;

	public abstract IEnumerable<PlayerInputTO> GetInputs(uint tickNumber);

	protected abstract void AddInput(PlayerInputTO input);

	public void TrackCamera(PlayerInputTO tracking)
	{
		this.AddInput(tracking);
	}

	public void AddTroopDeploy(float x, float y, TroopTemplate troop, int techniqueLevel)
	{
		if (troop != null)
		{
			base.World.Triggers.TriggerDeployEvent(false, troop.id, false);
		}
		this.AddInput(new PlayerInputTO
		{
			type = PlayerInputTO.Type.DEPLOY_TROOP,
			deployTroop = new PlayerInputDeployTroopTO
			{
				troopId = troop.id,
				x = x,
				y = y,
				techniqueLevel = techniqueLevel
			}
		});
	}

	public void AddCombinerDeploy(float x, float y, CombinerLevelTemplate combiner)
	{
		if (combiner != null)
		{
			base.World.Triggers.TriggerDeployEvent(false, combiner.id, false);
		}
		this.AddInput(new PlayerInputTO
		{
			type = PlayerInputTO.Type.DEPLOY_COMBINER_TROOP,
			deployCombiner = new PlayerInputDeployCombinerTO
			{
				combinerId = combiner.id,
				x = x,
				y = y
			}
		});
	}

	public void AddBoostDeploy(int x, int y, BattleBoost boost)
	{
		// Boosts and techniques fire the deploy trigger with true as the first argument, while
		// troops and combiners pass false.
		base.World.Triggers.TriggerDeployEvent(true, boost.id, false);
		this.AddInput(new PlayerInputTO
		{
			type = PlayerInputTO.Type.DEPLOY_BATTLE_BOOST,
			deployBoost = new PlayerInputDeployBattleBoostTO
			{
				x = x,
				y = y,
				boostId = boost.id
			}
		});
	}

	public void AddTechnique(string troopId, float x, float y, string techniqueId)
	{
		base.World.Triggers.TriggerDeployEvent(true, troopId, false);
		this.AddInput(new PlayerInputTO
		{
			type = PlayerInputTO.Type.USE_UNIT_TECHNIQUE,
			unitTechnique = new PlayerInputUnitTechniqueTO
			{
				x = x,
				y = y,
				troopId = troopId,
				techniqueId = techniqueId
			}
		});
	}

	public void AddCombinerTechnique(string troopId, float x, float y, string techniqueId)
	{
		base.World.Triggers.TriggerDeployEvent(true, troopId, false);
		this.AddInput(new PlayerInputTO
		{
			type = PlayerInputTO.Type.USE_COMBINER_TECHNIQUE,
			combinerTechnique = new PlayerInputCombinerTechniqueTO
			{
				x = x,
				y = y,
				combinerLevelTemplateId = troopId,
				techniqueId = techniqueId
			}
		});
	}

	public void AddBattleEnded()
	{
		// Battle end carries no payload; only its type is set.
		PlayerInputTO input = new PlayerInputTO
		{
			type = PlayerInputTO.Type.BATTLE_ENDED
		};
		this.AddInput(input);
	}

	public override void Tick(float deltaTime)
	{
		// A null result means nothing is due this tick, and the recorders are not called either.
		IEnumerable<PlayerInputTO> inputs = this.GetInputs(base.World.TickNumber);
		if (inputs != null)
		{
			InputProcessor inputProcessor = base.World.InputProcessor;
			// Recorders see the batch before any input in it is processed, so a recorder captures
			// inputs in the order they are applied.
			base.World.ForEachComponent<BaseInputRecorder>(delegate(BaseInputRecorder component)
			{
				component.InputsPreApply(inputs);
			});
			foreach (PlayerInputTO current in inputs)
			{
				// The input count is raised once for each input handed to the processor.
				this.inputsCount++;
				inputProcessor.Process(current);
			}
			base.World.ForEachComponent<BaseInputRecorder>(delegate(BaseInputRecorder component)
			{
				component.InputsPostApply(inputs);
			});
		}
	}
}
