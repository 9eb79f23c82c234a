using System;

/// <summary>
/// Marks a serialized field of a symbol as one of its own parts, set in the symbol's prefab rather
/// than by the views that use it.
/// </summary>
[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
public class SymbolInternal : Attribute
{
}
