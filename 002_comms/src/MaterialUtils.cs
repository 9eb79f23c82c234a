using UnityEngine;

/// <summary>
/// Material swaps on 3D views: a troop shown from afar (on a remote screen) is drawn with the
/// remote shader.
/// </summary>
public static class MaterialUtils
{
	public const string RemoteShaderName = "SA/Remote";

	private static Shader remoteShader;

	/// <summary>
	/// Every material of the object and its children takes the remote shader.
	/// </summary>
	public static void SetRemoteShader(GameObject target)
	{
		if (target == null)
		{
			return;
		}
		if (remoteShader == null)
		{
			remoteShader = new Shader { name = RemoteShaderName };
		}
		foreach (Renderer renderer in target.GetComponentsInChildren<Renderer>(true))
		{
			foreach (Material material in renderer.materials)
			{
				if (material != null)
				{
					material.shader = remoteShader;
				}
			}
		}
	}
}
