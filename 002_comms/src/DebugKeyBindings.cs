/*
 * Debug helpers: SetTickRate sets Unity's time scale and the world view's debug tick multiplier
 * together, and GetWorldEditor returns the primary tile world's editor or null.
 */
using UnityEngine;

public class DebugKeyBindings
{
	public DebugKeyBindings()
	{
		RegisterBindings();
	}

	private void RegisterBindings()
	{
	}

	private void SetTickRate(float value)
	{
		Time.timeScale = value;
		if (WorldView.Current)
		{
			WorldView.Current.AddTickRateMultiplier(TickRateModifier.Debug, value);
		}
	}

	private WorldEditor GetWorldEditor()
	{
		if (TileWorld.Primary == null)
		{
			return null;
		}
		return TileWorld.Primary.Editor;
	}
}
