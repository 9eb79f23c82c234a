/*
 * Feeds recorded inputs back into the world for a replay. PopulateFromTO groups the inputs by
 * their recorded tick number. GetInputs returns the group for the current tick, or null when there
 * is none. AddInput discards live inputs, so only the recording drives the battle. Once initial
 * entities are populated, the world clock jumps to shortly before the first recorded input, and
 * the attacker state is rebuilt from the replay.
 */
using System.Collections.Generic;
using com.torvinex.wolf.model;
using UnityEngine;
using System.Linq;
public class ReplayInputProvider : InputProvider
{
	public Dictionary<uint, List<PlayerInputTO>> inputsByTick = new Dictionary<uint, List<PlayerInputTO>>();

	public void PopulateFromTO(IEnumerable<PlayerInputTO> inputs)
	{
		this.inputsByTick.Clear();
		foreach (PlayerInputTO input in inputs)
		{
			List<PlayerInputTO> tickInputs;
			if (!this.inputsByTick.TryGetValue(input.tickNumber, out tickInputs))
			{
				tickInputs = new List<PlayerInputTO>();
				this.inputsByTick.Add(input.tickNumber, tickInputs);
			}
			tickInputs.Add(input);
		}
	}

	public override IEnumerable<PlayerInputTO> GetInputs(uint tickNumber)
	{
		List<PlayerInputTO> result;
		this.inputsByTick.TryGetValue(tickNumber, out result);
		return result;
	}

	protected override void AddInput(PlayerInputTO input)
	{
	}

	public override void InitialEntitiesPopulated()
	{
		base.InitialEntitiesPopulated();
		ReplayWorldSetup replayWorldSetup = base.World.Setup as ReplayWorldSetup;
		com.torvinex.wolf.model.BattleResultTO resultTo = replayWorldSetup.resultTo;
		PlayerInputTO playerInputTO = resultTo.replay.inputs.FirstOrDefault<PlayerInputTO>();
		if (playerInputTO != null)
		{
			// The clock starts 30 ticks before the first input in array order, floored at 0: a
			// first input at tick 100 starts at tick 70, and one at tick 12 starts at tick 0.
			base.World.TickNumber = (uint)Mathf.Max(0f, (float)playerInputTO.tickNumber - 30f);
		}
		if (resultTo != null && base.World.AttackerState != null)
		{
			base.World.AttackerState.PopulateFromSetupTo(resultTo.replay);
		}
	}
}
