/// <summary>
/// Parameterless delegate that returns a bool deciding whether dragging is allowed.
/// </summary>
public delegate bool IsoCameraDraggable();
