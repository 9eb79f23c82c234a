using System.Collections.Generic;
using com.torvinex.wolf.config;
using UnityEngine;

/// <summary>
/// Drives a unit in its vehicle form along a list of points, turning toward each in turn. The
/// kinds below decide how a target position turns into points: straight, along a ground path, or
/// through the air.
/// </summary>
public class VehicleSubNavigation
{
	protected readonly List<Vector3> points = new List<Vector3>();

	protected TileEntity entity;

	protected TechniqueTemplate technique;

	protected float speed;

	public virtual void Init(TileEntity entity)
	{
		this.entity = entity;
		speed = entity.Navigation != null ? entity.Navigation.WalkSpeed : EntityTemplateCommonUtils.GetSpeed(entity.Template);
	}

	public virtual void SetTechnique(TechniqueTemplate technique)
	{
		this.technique = technique;
	}

	public virtual void SetTargetPosition(Vector3 position)
	{
		points.Clear();
		AppendTargetPosition(position);
	}

	public void SetTargetPosition(Vector2 position)
	{
		SetTargetPosition(new Vector3(position.x, position.y, entity.CenterPosition.z));
	}

	public virtual void AppendTargetPosition(Vector3 position)
	{
		points.Add(position);
	}

	/// <summary>
	/// Keeps only the point being driven to, so new points follow from there.
	/// </summary>
	public void CutPathAtCurrent()
	{
		if (points.Count > 1)
		{
			points.RemoveRange(1, points.Count - 1);
		}
	}

	public bool HasReachedEndOfPath()
	{
		return points.Count == 0;
	}

	/// <summary>
	/// Moves one tick's distance along the points; true while there was somewhere to go.
	/// </summary>
	public virtual bool Drive(float deltaTime)
	{
		if (points.Count == 0)
		{
			return false;
		}
		float step = ApeMath.Round(speed * deltaTime, 3);
		while (step > 0f && points.Count > 0)
		{
			Vector3 toPoint = points[0] - entity.CenterPosition;
			entity.Position.FaceVector(toPoint, false);
			if (toPoint.magnitude <= step)
			{
				entity.Position.SetCenterPosition(points[0]);
				step -= toPoint.magnitude;
				points.RemoveAt(0);
			}
			else
			{
				entity.Position.Translate(toPoint.normalized * step);
				step = 0f;
			}
		}
		return true;
	}

	/// <summary>
	/// Where the view should draw the unit part way into the next tick.
	/// </summary>
	public Vector3 GetProjectedViewPosition(float deltaTime)
	{
		Vector3 position = entity.CenterPosition;
		if (points.Count > 0)
		{
			position += Vector3.ClampMagnitude(points[0] - position, speed * deltaTime);
		}
		return TileViewUtils.ModelToView(position);
	}
}
