/*
 * Troop visualiser whose spawn path is always an empty list.
 */
using System.Collections.Generic;

using UnityEngine;

public class CombinerEntranceVisualiser : TroopVisualiser
{
	protected override List<Vector3> GetSpawnPath()
	{
		return new List<Vector3>();
	}


}
