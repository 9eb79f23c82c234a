using System.Collections.Generic;
using com.torvinex.wolf.config;
using UnityEngine;

/// <summary>
/// Builds the models of entities and effects from their prefabs; released models are kept per
/// asset and used again.
/// </summary>
public class EntityModelFactory : MonoBehaviour
{
	public static EntityModelFactory Instance { get; private set; }

	private readonly Dictionary<string, Stack<Model>> released = new Dictionary<string, Stack<Model>>();
	private readonly HashSet<string> registered = new HashSet<string>();

	void Awake()
	{
		Instance = this;
	}

	void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	public Model GetModelForEntity(TileEntity entity)
	{
		FactionConfig faction = entity.Owner != null ? entity.Owner.Faction : null;
		return GetModelForAsset(EntityTemplateCommonUtils.GetPrefab(entity.Template, faction), TileViewUtils.ModelToView(entity.CenterPosition), false);
	}

	/// <summary>
	/// Null when the asset does not load. Effects are started active; entity models wait for their
	/// view to switch them on.
	/// </summary>
	public Model GetModelForAsset(UnityAsset asset, Vector3? position = null, bool active = true)
	{
		if (asset == null)
		{
			return null;
		}
		Model model = null;
		Stack<Model> pool;
		if (released.TryGetValue(asset.id, out pool))
		{
			while (pool.Count > 0 && !model)
			{
				model = pool.Pop();
			}
		}
		if (!model)
		{
			GameObject prefab = ResourceLoader.Instance.Load(asset) as GameObject;
			if (prefab == null)
			{
				return null;
			}
			GameObject instance = (GameObject)Object.Instantiate(prefab);
			model = instance.GetComponent<Model>();
			if (!model) model = instance.AddComponent<Model>();
			model.Asset = asset;
		}
		model.transform.parent = WorldView.Current != null ? WorldView.Current.transform : transform;
		if (position.HasValue)
		{
			model.transform.position = position.Value;
		}
		model.gameObject.SetActive(active);
		return model;
	}

	/// <summary>
	/// Loads a troop's model ahead, so the first of it to appear in battle is not held up.
	/// </summary>
	public void RegisterTroop(TroopTemplate troop)
	{
		UnityAsset prefab = EntityTemplateCommonUtils.GetPrefab(troop);
		if (prefab != null && registered.Add(prefab.id))
		{
			ResourceLoader.Instance.Load(prefab);
		}
	}

	public void ReleaseModel(Model model)
	{
		if (model.Asset == null)
		{
			Destroy(model.gameObject);
			return;
		}
		model.gameObject.SetActive(false);
		model.transform.parent = transform;
		Stack<Model> pool;
		if (!released.TryGetValue(model.Asset.id, out pool))
		{
			pool = new Stack<Model>();
			released[model.Asset.id] = pool;
		}
		pool.Push(model);
	}
}
