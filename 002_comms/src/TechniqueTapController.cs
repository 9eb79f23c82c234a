using com.torvinex.wolf.config;
using UnityEngine;

/// <summary>
/// Keeps the unit the player has tapped to use its technique, and tells units under the pointer
/// whether they can be the technique's target.
/// </summary>
public class TechniqueTapController : MonoBehaviour
{
	/// <summary>
	/// Shown over a building the selected unit can aim at.
	/// </summary>
	public GameObject BuildingOverlayPrefab;

	private TileEntity selectedUnit;
	private TechniqueTemplate selectedTechnique;

	public TileEntity GetSelectedUnit()
	{
		if (selectedUnit != null && (selectedUnit.IsRemoved || !selectedUnit.Status.Alive))
		{
			SetSelectedUnit(null, null);
		}
		return selectedUnit;
	}

	public TechniqueTemplate GetSelectedTechniqueTemplate()
	{
		return selectedUnit == null ? null : selectedTechnique;
	}

	public void SetSelectedUnit(TileEntity unit, TechniqueTemplate technique)
	{
		if (selectedUnit != null && selectedUnit != unit && !selectedUnit.IsRemoved)
		{
			selectedUnit.Status.SetTargetedFromUI(EntityStatus.HighlightMode.None, EntityStatus.HighlightTargeter.Technique);
		}
		selectedUnit = unit;
		selectedTechnique = technique;
		if (unit != null)
		{
			unit.Status.SetTargetedFromUI(EntityStatus.HighlightMode.Targetable, EntityStatus.HighlightTargeter.Technique);
		}
	}

	/// <summary>
	/// True when the technique's ability reaches an entity (or, for techniques aimed at a place,
	/// the ground) under the pointer.
	/// </summary>
	public bool IsValidTargetAtMousePoint(TileWorld world)
	{
		if (WorldView.Current == null)
		{
			return false;
		}
		Vector3 worldPoint = world.Inputs.GetDeployPositionFromView(WorldView.Current, Input.mousePosition);
		TileEntity unit = GetSelectedUnit();
		if (unit == null || selectedTechnique == null || selectedTechnique.abilityToCast == null)
		{
			return false;
		}
		if (selectedTechnique.targetsLocation)
		{
			return world.Inputs.CanDeployTechniqueAt(worldPoint.x, worldPoint.y);
		}
		TileEntity target = unit.Navigation == null ? null : unit.Navigation.FindTargetForAbility(selectedTechnique.abilityToCast, 0f, false, worldPoint);
		return target != null && (target.CenterPosition - worldPoint).magnitude <= GameFeatures.Instance.TechniqueTap_SelectRadius + target.Position.PhysicalRadius;
	}
}
