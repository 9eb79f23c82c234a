using UnityEngine;

/// <summary>
/// A part of an entity's view. The EntityView gives it its entity, then calls OnInit, OnUpdate each
/// frame, OnKilled when the entity dies and OnRelease when the view goes.
/// </summary>
public abstract class ViewComponent : MonoBehaviour
{
	public TileEntity Entity { get; set; }

	/// <summary>
	/// False while the component still has something to show after its entity left (a fading
	/// effect), so the view waits before it goes.
	/// </summary>
	public virtual bool Removable
	{
		get { return true; }
	}

	public virtual void OnInit()
	{
	}

	public virtual void OnUpdate()
	{
	}

	public virtual void OnKilled()
	{
	}

	public virtual void OnRelease()
	{
	}
}
