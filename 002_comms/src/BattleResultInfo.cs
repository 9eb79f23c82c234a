using UnityEngine;

/// <summary>
/// A part of the post-battle screen that shows something of the battle just fought (recent
/// defences, ...): the screen hands each part the battle's director.
/// </summary>
public abstract class BattleResultInfo : MonoBehaviour
{
	public abstract void Setup(BattleDirector director);
}
