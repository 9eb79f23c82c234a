using System;
using UnityEngine;
using com.torvinex.wolf.config;

/// <summary>
/// A panel about the building selected in the home world (upgrade, outpost, lab, space bridge...):
/// Populate shows it for the building, End closes it and raises Ended.
/// </summary>
public class CanvasContextBase : MonoBehaviour
{
	public event Action Ended;

	public TileEntity CurrentEntity { get; private set; }

	protected BuildingTemplate buildingTemplate
	{
		get { return CurrentEntity == null ? null : CurrentEntity.TemplateAsBuilding; }
	}

	public virtual void Populate(TileEntity entity)
	{
		CurrentEntity = entity;
		gameObject.SetActive(true);
	}

	protected virtual void End()
	{
		CurrentEntity = null;
		gameObject.SetActive(false);
		if (Ended != null)
		{
			Ended();
		}
	}

	/// <summary>
	/// Takes a back step within the panel; false when it has none to take.
	/// </summary>
	public virtual bool TryGoBack()
	{
		return false;
	}
}
