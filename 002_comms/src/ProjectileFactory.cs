using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps a pool of view objects per projectile template, since battles fire many of the same
/// projectile.
/// </summary>
public class ProjectileFactory
{
	public class PooledProjectile
	{
		public Model Model;

		public ViewComponent[] ViewComponents;
	}

	private readonly Dictionary<ProjectileTemplate, Pool> pools = new Dictionary<ProjectileTemplate, Pool>();
	private readonly Transform parent;
	private Action<GameObject> pendingSetUp;

	public ProjectileFactory(Transform parent)
	{
		this.parent = parent;
	}

	/// <summary>
	/// The set-up callback runs on the objects the pool makes for this call, before they are handed
	/// out; objects used again keep what was set up on them.
	/// </summary>
	public PooledProjectile Get(ProjectileTemplate template, Action<GameObject> setUp)
	{
		Pool pool;
		if (!pools.TryGetValue(template, out pool))
		{
			GameObject prefab = ResourceLoader.Instance.Load(EntityTemplateCommonUtils.GetPrefab(template)) as GameObject;
			GameObject poolTemplate = prefab != null ? prefab : new GameObject(template.id);
			if (poolTemplate.GetComponent<Model>() == null)
			{
				poolTemplate.AddComponent<Model>();
			}
			pool = Pool.Create(poolTemplate, parent);
			pool.EmptyPoolPolicy = Pool.EEmptyPoolPolicy.Grow;
			pool.Constructor = pooled =>
			{
				if (pendingSetUp != null)
				{
					pendingSetUp(pooled.gameObject);
				}
			};
			pools[template] = pool;
		}
		pendingSetUp = setUp;
		PooledObject instance = pool.Get();
		pendingSetUp = null;
		instance.gameObject.SetActive(true);
		return new PooledProjectile
		{
			Model = instance.GetComponent<Model>(),
			ViewComponents = instance.gameObject.GetComponents<ViewComponent>()
		};
	}
}
