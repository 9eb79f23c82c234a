/*
 * Contract that exposes the mana value shown and whether its owner is alive.
 */
using UnityEngine;

public interface IManaDisplay
{
    int GetDisplayedMana();
    bool IsAlive();
}
