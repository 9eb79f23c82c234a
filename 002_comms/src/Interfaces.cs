
/// <summary>
/// Delegate that takes the default pan limit and returns the limit to apply.
/// </summary>
public delegate float GetPanBarrierHandler(float defaultLimit);
