/*
 * Shows a hologram of the profile's active combiner over the lab building. Each frame, Update asks
 * SetUpHologram to rebuild the hologram if the active template changed. It then toggles the
 * hologram's active state only when visibility differs from the cached value.
 */
using UnityEngine;

public sealed class CombinerLabViewComponent : ViewComponent {

	private GameObject hologram = null;
	private IPlayerCombiners combiners = null;
	private com.torvinex.wolf.config.CombinerLevelTemplate activeCombiner = null;

	/// <summary>
	/// Last visibility passed to SetActiveIfExists, so the hologram is only toggled on change.
	/// </summary>
	private bool currentVisibility = false;
	
	#region Unity Lifecycle
	public override void OnInit()
	{
		base.OnInit();
		if(Session.HasProfile == true)
		{
			combiners = Session.Instance.Profile.Combiners;
		}
	}
	
	void Update ()
	{ 
		bool isHologramVisible = false;
		SetUpHologram(out isHologramVisible);

		if(currentVisibility != isHologramVisible)
		{
			currentVisibility = isHologramVisible;
			GameObjectUtils.SetActiveIfExists(hologram, currentVisibility);
		}
	}
    #endregion

    #region Game Logic
	private void SetUpHologram(out bool hologramVisible)
	{
		hologramVisible = false;
		if (combiners != null && combiners.Activated == true)
		{
			var templateToSet = combiners.ActiveCombinerLevelTemplate;
			if (templateToSet != null)
			{
				// A template change destroys the old hologram so that the block below instantiates
				// one for the new combiner.
				if (activeCombiner != templateToSet && hologram != null)
				{
					GameObject.Destroy(hologram);
					hologram = null;
				}
				
				activeCombiner = templateToSet;
				
				if (hologram == null)
				{
					var combinerToUse = activeCombiner.combiner;
					if(combinerToUse != null && combinerToUse.labBuildingPrefab != null)
					{
						var prefab = combinerToUse.labBuildingPrefab;	
						hologram = (GameObject.Instantiate(ResourceLoader.Instance.Load(prefab), transform.position, Quaternion.identity) as GameObject);
						hologram.transform.parent = transform;
					}
				}
				
				// Reported visible whenever a template exists, even if no prefab could be
				// instantiated.
				hologramVisible = true;
			}
		}
	}
    #endregion
}
