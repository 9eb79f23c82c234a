using System;

/// <summary>
/// What a component is for, in words, for whoever adds it to a prefab.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class ClassIntentAttribute : Attribute
{
	public string Intent { get; private set; }

	public ClassIntentAttribute(string intent)
	{
		Intent = intent;
	}
}
