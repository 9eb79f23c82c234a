/*
 * Declares an edit-mode MonoBehaviour with no members, adding no behaviour.
 */
using UnityEngine;

[ExecuteInEditMode]
public class VillagePathsGizmo : MonoBehaviour {
}
