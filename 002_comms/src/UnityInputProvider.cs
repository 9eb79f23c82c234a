/*
 * Buffers live inputs and hands over the whole buffer on the next GetInputs call. Each input is
 * stamped with that call's tick number, and a fresh list replaces the buffer, so inputs added
 * later do not change the returned batch.
 */
using System.Collections.Generic;
using com.torvinex.wolf.model;
public class UnityInputProvider : InputProvider
{
	private List<PlayerInputTO> inputs = new List<PlayerInputTO>();

	public override IEnumerable<PlayerInputTO> GetInputs(uint tickNumber)
	{
		List<PlayerInputTO> result = this.inputs;
		foreach (PlayerInputTO current in result)
		{
			current.tickNumber = tickNumber;
		}
		this.inputs = new List<PlayerInputTO>();
		return result;
	}

	protected override void AddInput(PlayerInputTO input)
	{
		input.tickNumber = base.World.TickNumber;
		this.inputs.Add(input);
	}
}
