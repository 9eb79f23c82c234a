using System;

/// <summary>
/// Marks a string field of a prefab as the id of a config record (config "gameConfig", type
/// "UpgradePath"): the editor offered the ids of that table to pick from.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class UnityReferenceAttribute : Attribute
{
	public string Config { get; private set; }
	public string Type { get; private set; }

	public UnityReferenceAttribute(string config, string type)
	{
		Config = config;
		Type = type;
	}
}
