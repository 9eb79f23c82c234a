/*
 * Sets up the user's home-base canvas world. The constructor selects the canvas factory and
 * session, turns on UI overlays and marks the world as the user's home world.
 * AttachWorldComponents then adds the editor, canvas director, troop controller and drone
 * controller on top of the base components.
 */
using System.Collections.Generic;
using System.Linq;
using com.torvinex.wolf.config;

public class CanvasWorldSetup : WorldSetup
{
	public CanvasWorldSetup(VillageLayout layout, List<WorldPlayerInfo> players=null) : base(layout, players)
	{
		MaxDeployabilityGridCycle = int.MaxValue;
		Factory = typeof(CanvasEntityFactory);
		WorldSession = typeof (CanvasWorldSession);
		ShowUIOverlays = true;
		IsUserHomeworld = true;

	}

	public override WorldType GetWorldType()
	{
		return WorldType.VILLAGE_CANVAS;
	}

	public override void AttachWorldComponents(TileWorld world) 
	{
		base.AttachWorldComponents(world);
		world.Add(new WorldEditor());
		world.Add(new CanvasDirector());
		world.Add(new CanvasTroopController());
		world.Add(new DroneController());
	}

	public override float[] GetPathfinderRadiuses() 
	{
		// With no configured radius ranges, falls back to the two radii 0 and 1.
		if (Config.Shared.battleConfig.collidableRadiusRangesCanvas.Length < 1) {
			return new float[] {0f,1f};
		}
		return Config.Shared.battleConfig.collidableRadiusRangesCanvas.ToArray();
	}

	public override TroopSubViewComponent.AnimatorControllerType GetTroopsAnimatorControllerType()
	{
		return TroopSubViewComponent.AnimatorControllerType.Canvas;
	}

	public override string GetLoadingString() 
	{
		return Lang.Tran("loading-world-canvas","Returning to the base of operations...");
	}
}
