/*
 * Shows how full a storage building is by enabling a share of the children of its instantiated
 * resource prefab. It also plays a storing effect when the stored resource grows. It listens to
 * the storage's change events from OnInit until OnRelease.
 */
using UnityEngine;
using com.torvinex.wolf.config;

public sealed class StorageViewComponent : ViewComponent
{
	private ResourceType resourceType;

	private EntityResourceStorage resourceStorage;

	private GameObject effectPrefab;

	private bool firstChangeOccurred;

	private GameObject resources;

	public override void OnInit()
	{
		base.OnInit();
		// The first matching change after init only updates visuals, with no effect, so the
		// initial fill does not trigger the storing effect.
		firstChangeOccurred = false;
		BuildingTemplate templateAsBuilding = Entity.TemplateAsBuilding;
		resourceStorage = Entity.FindComponent<EntityResourceStorage>();
		if (templateAsBuilding != null)
		{
			BattleConfig worldConfig = Config.WorldConfig;
			if (templateAsBuilding.resourceStorageAmount > 0)
			{
				resourceType = templateAsBuilding.resourceStorageType;
				resourceStorage.Resources.Changed += HandleResourceChanged;
				if (worldConfig.goldStoringEffect != null)
				{
					effectPrefab = (GameObject)ResourceLoader.Instance.Load(worldConfig.goldStoringEffect);
				}
				if (templateAsBuilding.resourcePrefab != null)
				{
					resources = (GameObject.Instantiate(ResourceLoader.Instance.Load(templateAsBuilding.resourcePrefab), base.transform.position, Quaternion.identity) as GameObject);
					resources.transform.parent = base.transform;
					resources.transform.localPosition = Vector3.zero;
					resources.transform.localRotation = Quaternion.identity;
				}
			}
			else
			{
				Logger.Warn("The current building does not store any resources", this);
			}
			UpdateStageVisuals();
		}
	}

	public override void OnRelease()
	{
		if (resourceStorage != null)
		{
			resourceStorage.Resources.Changed -= HandleResourceChanged;
		}
	}

	private void UpdateStageVisuals()
	{
		int amount = resourceStorage.Resources.Get(resourceType);
		int cap = resourceStorage.TemplateAsBuilding.resourceStorageAmount;
		ActivateBasedOnFullness(resources, amount, cap);
	}

	/// <summary>
	/// The shown share of children is rounded. For amount 50, cap 100 and 4 children: fullness 0.5
	/// gives index round(2) - 1 = 1, so children 0 and 1 show. For amount 10, round(0.4) - 1 = -1,
	/// so the whole group is hidden.
	/// </summary>
	private static void ActivateBasedOnFullness(GameObject group, int amount, int cap)
	{
		if (!(group == null))
		{
			int childCount = group.transform.childCount;
			if (childCount > 0)
			{
				float fullness = Mathf.Clamp01((float)amount / (float)cap);
				int lastShownIndex = Mathf.RoundToInt(fullness * (float)childCount) - 1;
				if (lastShownIndex >= 0)
				{
					group.SetActive(true);
					for (int i = 0; i < childCount; i++)
					{
						group.transform.GetChild(i).gameObject.SetActive(lastShownIndex >= i);
					}
				}
				else
				{
					group.SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// Changes to other resource types are ignored. The effect spawns only for gains (diff &gt; 0),
	/// after the first change.
	/// </summary>
	private void HandleResourceChanged(ResourceType type, int amount, int diff)
	{
		if (type == resourceType)
		{
			UpdateStageVisuals();
			if (effectPrefab != null && diff > 0 && firstChangeOccurred)
			{
				UnityEngine.Object.Instantiate(effectPrefab, base.transform.position, Quaternion.identity);
			}
			firstChangeOccurred = true;
		}
	}

	public static bool NeedsStorageVisuals(BuildingTemplate buildingTemplate)
	{
		if (buildingTemplate.resourceStorageAmount > 0 && buildingTemplate.resourcePrefab != null)
		{
			return true;
		}
		return false;
	}
}
