/// <summary>
/// General Delegate to provide a number value to the Rooster subscriber
/// Used in the RoosterHQManager class, part of the "Living HQ" functionality
/// </summary>
public delegate int RoosterDelegate();
