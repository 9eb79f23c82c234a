/*
 * Holds integer amounts per ResourceType and routes changes through Set(type, value). Set clamps
 * the value to the cap and, unless NegativeAllowed, to zero, then raises Changed with the new
 * total and the real delta. Add and Spend call Set with the summed value. CanAfford and CanAdd
 * only read amounts. Caps come from CapDelegate, and types in SoftCappedResources count as
 * uncapped unless a hard cap is requested.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using com.torvinex.wolf.config;

public class StoredResources
{
	public delegate int ResourceCapDelegate(ResourceType type);

	public delegate void ResourceChangedDelegate(ResourceType type, int total, int delta);

	public HashSet<ResourceType> SoftCappedResources = new HashSet<ResourceType>();

	public Action<int, EntityBuilding> XpEarned;

	public ResourceCapDelegate CapDelegate;

	public readonly Dictionary<ResourceType, int> ResourcesByType = new Dictionary<ResourceType, int>();

	public bool NegativeAllowed;

	private ResourceChangedDelegate _changed;

	public event ResourceChangedDelegate Changed
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		add
		{
			_changed += value;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		remove
		{
			_changed -= value;
		}
	}

	public void SetFrom(IEnumerable<Resource> resources)
	{
		// Because each entry goes through Set, loaded amounts are clamped and raise Changed.
		ResourcesByType.Clear();
		foreach (Resource resource in resources)
		{
			Set(resource);
		}
	}

	public int Get(ResourceType resourceType)
	{
		int value;
		// A type with no entry reads as 0.
		ResourcesByType.TryGetValue(resourceType, out value);
		return value;
	}

	public bool CanAfford(Resource res)
	{
		if (res == null)
		{
			return true;
		}
		return CanAfford(res.type, res.amount);
	}

	public bool CanAfford(IEnumerable<Resource> reses)
	{
		if (reses == null)
		{
			return true;
		}
		return reses.All((Resource res) => CanAfford(res.type, res.amount));
	}

	public bool CanAfford(ResourceType type, int amount)
	{
		// DUMMY is always affordable. For any other type a stored amount of at least the requested
		// amount is enough, so negative amounts always pass.
		if (type == ResourceType.DUMMY)
		{
			return true;
		}
		int num = Get(type);
		return num >= amount;
	}

	public void Spend(StoredResources resources)
	{
		foreach (KeyValuePair<ResourceType, int> resourcesByType in resources.ResourcesByType)
		{
			// Zero entries are skipped, so they raise no Changed event.
			if (resourcesByType.Value != 0)
			{
				Spend(resourcesByType.Key, resourcesByType.Value);
			}
		}
	}

	public void Spend(IEnumerable<Resource> resources)
	{
		foreach (Resource resource in resources)
		{
			if (resource != null)
			{
				Spend(resource);
			}
		}
	}

	public void Spend(Resource resource)
	{
		if (resource != null)
		{
			Add(resource.type, -resource.amount);
		}
	}

	public void Spend(ResourceType resourceType, int value)
	{
		Add(resourceType, -value);
	}

	public void Add(IEnumerable<Resource> resources)
	{
		foreach (Resource resource in resources)
		{
			Add(resource);
		}
	}

	public void Add(StoredResources resources)
	{
		foreach (KeyValuePair<ResourceType, int> resourcesByType in resources.ResourcesByType)
		{
			Add(resourcesByType.Key, resourcesByType.Value);
		}
	}

	public int Add(Resource resource)
	{
		if (resource == null)
		{
			return 0;
		}
		return Add(resource.type, resource.amount);
	}

	public int Add(ResourceType resourceType, int value)
	{
		// Returns the change actually applied. With 80 stored and a cap of 100, adding 50 stores
		// 100 and returns 20, and spending 50 from 30 without NegativeAllowed stores 0 and returns
		// -30.
		int before = Get(resourceType);
		int total = before + value;
		Set(resourceType, total);
		return Get(resourceType) - before;
	}

	public void Set(Resource resource)
	{
		Set(resource.type, resource.amount);
	}

	public void Set(ResourceType resourceType, int value)
	{
		int current = Get(resourceType);
		int cap = GetCap(resourceType);
		// A negative cap means no cap.
		if (cap >= 0 && value > cap)
		{
			value = cap;
		}
		if (value < 0 && !NegativeAllowed)
		{
			value = 0;
		}
		// Changed fires only when the stored value really changes.
		if (value != current)
		{
			ResourcesByType[resourceType] = value;
			if (_changed != null)
			{
				_changed(resourceType, value, value - current);
			}
		}
	}

	public int GetCap(ResourceType type, bool hardCap = false)
	{
		if (CapDelegate != null)
		{
			if (!SoftCappedResources.Contains(type))
			{
				return CapDelegate(type);
			}
			if (hardCap)
			{
				return CapDelegate(type);
			}
		}
		// -1 stands for uncapped.
		return -1;
	}

	public void Set(IEnumerable<Resource> resources)
	{
		foreach (Resource resource in resources)
		{
			// Writes raw amounts with no clamping and no Changed event, unlike SetFrom.
			ResourcesByType[resource.type] = resource.amount;
		}
	}

	public void AddTo(StoredResources target)
	{
		foreach (ResourceType key in ResourcesByType.Keys)
		{
			// The amounts go through target.Add, so the target's caps and events apply.
			target.Add(key, Get(key));
		}
	}

	public List<Resource> GetList()
	{
		List<Resource> resources = new List<Resource>();
		foreach (KeyValuePair<ResourceType, int> resourcesByType in ResourcesByType)
		{
			resources.Add(ConfigUtils.CreateResource(resourcesByType.Key, resourcesByType.Value));
		}
		return resources;
	}

	public IEnumerable<Resource> CreateTos()
	{
		// Select is deferred, so the resulting sequence reads the dictionary at the moment it is
		// enumerated.
		return ResourcesByType.Select(delegate(KeyValuePair<ResourceType, int> resource)
		{
			Resource to = new Resource();
			to.type = resource.Key;
			to.amount = resource.Value;
			return to;
		});
	}

	public void RecordEarnedXpForDisplay(int xpRewarded, EntityBuilding building)
	{
		if (XpEarned != null)
		{
			XpEarned(xpRewarded, building);
		}
	}

	public bool CanAdd(Resource purchase)
	{
		if (purchase != null)
		{
			int cap = GetCap(purchase.type);
			int num = Get(purchase.type);
			// This is the room left under the cap. For example, with a cap of 100 and 70 stored, a
			// purchase of 30 fits and one of 31 does not. A null purchase gives false.
			int num2 = cap - num;
			return num2 >= purchase.amount;
		}
		return false;
	}
}
