using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The combiner lab's 3D scene behind its dialogs: the combiner shown combined (one robot) or as
/// its member troops, and the transformation between the two. Completing an unlock, level-up or
/// rank-up waits for the scene's combiner to load.
/// </summary>
public class CombinerLabView : TroopLeftAndCentralBackgroundView
{
	/// <summary>
	/// Seconds a combine or decombine takes.
	/// </summary>
	[SerializeField] private float transformSeconds = 1f;
	[SerializeField] private GameObject combinedModel;
	[SerializeField] private GameObject decombinedModel;
	[SerializeField] private GameObject hologram;

	private static CombinerLabView offscreen;

	/// <summary>
	/// Runs once when the combiner has loaded (set while it has not).
	/// </summary>
	public Action CombinerLoaded;

	public ICombiner Combiner { get; private set; }
	public bool IsCombinerLoaded { get; private set; }
	public bool IsTransforming { get; private set; }
	public bool Combined { get; private set; }
	public bool Holographic { get; private set; }

	/// <summary>
	/// The lab scene on screen; without one, a scene off screen that has nothing to load, so what
	/// waits on it goes ahead at once.
	/// </summary>
	public static CombinerLabView InstanceAsCombinerView
	{
		get
		{
			CombinerLabView view = Instance as CombinerLabView;
			if (view)
			{
				return view;
			}
			if (!offscreen)
			{
				GameObject go = new GameObject("CombinerLabView (off screen)");
				go.SetActive(false);
				offscreen = go.AddComponent<CombinerLabView>();
				offscreen.IsCombinerLoaded = true;
			}
			return offscreen;
		}
	}

	public void SetCombiner(ICombiner combiner, bool holographic)
	{
		Combiner = combiner;
		Holographic = holographic;
		Combined = combiner != null && combiner.ShouldBeCombinedInBackground;
		ShowModels();
		IsCombinerLoaded = combiner != null;
		if (IsCombinerLoaded && CombinerLoaded != null)
		{
			Action loaded = CombinerLoaded;
			CombinerLoaded = null;
			loaded();
		}
	}

	/// <summary>
	/// Shows the combiner as its state wants it: combined unless it is locked or upgrading.
	/// </summary>
	public void UpdateState()
	{
		if (Combiner == null || IsTransforming)
		{
			return;
		}
		Holographic = Combiner.ShouldBeHolographicInBackground;
		if (Combiner.ShouldBeCombinedInBackground != Combined)
		{
			if (Combined)
			{
				Decombine();
			}
			else
			{
				Combine();
			}
		}
		else
		{
			ShowModels();
		}
	}

	public void Combine()
	{
		Turn(true);
	}

	public void Decombine()
	{
		Turn(false);
	}

	/// <summary>
	/// A tap on the scene: an unlocked combiner that is not upgrading turns between its combined
	/// and decombined forms.
	/// </summary>
	public void TryToggleCombineDecombine()
	{
		if (Combiner == null || IsTransforming || Combiner.UnlockStatus != global::Combiner.UnlockState.Unlocked)
		{
			return;
		}
		Turn(!Combined);
	}

	private void Turn(bool combine)
	{
		if (Combined == combine || IsTransforming)
		{
			return;
		}
		if (!isActiveAndEnabled)
		{
			Combined = combine;
			ShowModels();
			return;
		}
		StartCoroutine(Transforming(combine));
	}

	private IEnumerator Transforming(bool combine)
	{
		IsTransforming = true;
		yield return new WaitForSeconds(transformSeconds);
		Combined = combine;
		IsTransforming = false;
		ShowModels();
	}

	private void ShowModels()
	{
		GameObjectUtils.SetActiveIfExists(combinedModel, Combined);
		GameObjectUtils.SetActiveIfExists(decombinedModel, !Combined);
		GameObjectUtils.SetActiveIfExists(hologram, Holographic);
	}
}
