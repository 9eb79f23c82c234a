using UnityEngine;

/// <summary>
/// Marks the point of a model a view rotater turns around and looks at.
/// </summary>
public class ViewRotaterFocusPoint : MonoBehaviour
{
}
