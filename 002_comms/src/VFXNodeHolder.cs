using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The effect nodes of a model (muzzles, exhausts...) where shots and effects start; a holder can
/// take in the nodes of an attachment's holder.
/// </summary>
public class VFXNodeHolder : MonoBehaviour
{
	public List<GameObject> Nodes = new List<GameObject>();

	private readonly List<VFXNodeHolder> aggregated = new List<VFXNodeHolder>();

	public ICollection<GameObject> FxNodes
	{
		get
		{
			if (aggregated.Count == 0)
			{
				return Nodes;
			}
			List<GameObject> all = new List<GameObject>(Nodes);
			foreach (VFXNodeHolder holder in aggregated)
			{
				if (holder)
				{
					all.AddRange(holder.FxNodes);
				}
			}
			return all;
		}
	}

	public void AggregateHolder(VFXNodeHolder holder)
	{
		if (holder != this && !aggregated.Contains(holder))
		{
			aggregated.Add(holder);
		}
	}
}
