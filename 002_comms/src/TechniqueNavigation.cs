using com.torvinex.wolf.config;
using UnityEngine;

/// <summary>
/// The navigation a unit takes over while it performs its technique (its special move); the
/// EntityTechnique gives the unit its own navigation back once IsComplete says so.
/// </summary>
public abstract class TechniqueNavigation : EntityNavigation
{
	protected TechniqueTemplate Technique { get; private set; }

	protected Vector2 TechniqueStartTarget { get; private set; }

	public abstract bool IsComplete();

	public virtual void StartTechnique(Vector2 targetPosition, TechniqueTemplate tech)
	{
		Technique = tech;
		TechniqueStartTarget = targetPosition;
	}

	public virtual void EndTechnique()
	{
	}

	/// <summary>
	/// Where the technique aims, for views; null when it aims at nothing.
	/// </summary>
	public virtual Vector3? GetTechniqueTarget()
	{
		return TargetEntity == null ? (Vector3?)null : TargetEntity.CenterPosition;
	}

	/// <summary>
	/// A cast of the technique carries the boost of the unit's technique level.
	/// </summary>
	protected CastData CreateCastData(TileEntity producer, TileEntity target, Vector3 position)
	{
		return CreateCastData(producer, target, position, Vector3.zero);
	}

	protected CastData CreateCastData(TileEntity producer, TileEntity target, Vector3 position, Vector3 offset)
	{
		CastData castData = new CastData(producer, target, position, offset);
		EntityTechnique technique = Entity.Technique;
		if (technique != null)
		{
			TechniqueLevelTemplate level = technique.GetTechniqueLevelTemplate();
			if (level != null && level.modifier != null)
			{
				castData.Modifier = level.modifier;
			}
		}
		return castData;
	}
}
