using UnityEngine;

/// <summary>
/// An effect that ends softly: its particles stop being emitted and it goes once those already
/// out have had FadeSeconds to die away. Effects without one go at once.
/// </summary>
public class VFXFadeOut : MonoBehaviour
{
	public float FadeSeconds = 1f;

	public static void FadeOrDestroy(GameObject go)
	{
		if (go == null)
		{
			return;
		}
		VFXFadeOut fade = go.GetComponent<VFXFadeOut>();
		if (fade != null && go.activeInHierarchy)
		{
			fade.Fade();
		}
		else
		{
			Release(go);
		}
	}

	void Fade()
	{
		foreach (ParticleSystem system in GetComponentsInChildren<ParticleSystem>())
		{
			system.enableEmission = false;
		}
		VFXAutoReleaser releaser = GetComponent<VFXAutoReleaser>();
		if (releaser == null)
		{
			releaser = gameObject.AddComponent<VFXAutoReleaser>();
		}
		releaser.DestroyInSecs = Time.time + FadeSeconds;
	}

	static void Release(GameObject go)
	{
		Model model = go.GetComponent<Model>();
		if (model != null)
		{
			model.Release();
		}
		else
		{
			Object.Destroy(go);
		}
	}
}
