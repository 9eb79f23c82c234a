using UnityEngine;

/// <summary>
/// Marks the battle HUD's cancel button: a touch over it never deploys.
/// </summary>
public class DeployCancelButton : MonoBehaviour
{
}
