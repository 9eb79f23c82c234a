/*
 * Lets callers switch a particle system's emission on or off through one extension method.
 */
using UnityEngine;

public static class ParticleSystemExtensions
{
	public static void SetEmissionEnabled(this ParticleSystem particleSystem, bool enabled)
	{
		particleSystem.enableEmission = enabled;
	}
}
