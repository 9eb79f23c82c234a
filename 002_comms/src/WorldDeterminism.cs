/*
 * Suspends deterministic randomness. PauseAndSaveDeterminism snapshots World.Random's state, count
 * and allowed flag, then forces it allowed; ResumeDeterminism puts all three back. Each logs a
 * marker to the session interaction log.
 */
using System;
using com.torvinex.wolf.config;

public class WorldDeterminism : TileWorldComponent
{	
	private int[] savedRandState;
	private int savedRandCount;
	private bool savedRandAllowed;
	
	public bool Paused { get; private set; }
	
	public void PauseAndSaveDeterminism()
	{
		// Repeated pauses return early, so a resume restores the first snapshot.
		if (Paused)
		{
			return;
		}
		
		Paused = true;
		
		TileRandom rand = World.Random;
		savedRandState = rand.State;
		savedRandCount = rand.Count;
		savedRandAllowed = rand.Allowed;
		rand.Allowed = true;
		Logger.DebugCh("tileworld", "PauseAndSaveDeterminism");
		World.WorldSession.RecordInteractionLog("WDS");
		TileLogger.Log(() => "PauseAndSaveDeterminism "+savedRandState[0]);	
	}
	
	public void ResumeDeterminism()
	{
		if (Paused)
		{
			TileLogger.Log(() => "ResumeDeterminism "+savedRandState[0]);	
			Logger.DebugCh("tileworld", "ResumeDeterminism");
			Paused = false;		
			TileRandom rand = World.Random;
			rand.State = savedRandState;
			rand.SetDebugCount(savedRandCount);
			rand.Allowed = savedRandAllowed;
	
			World.WorldSession.RecordInteractionLog("WDR");
		}
	}
}
