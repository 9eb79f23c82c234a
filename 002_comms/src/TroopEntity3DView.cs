using System.Collections.Generic;
using com.torvinex.wolf.config;

/// <summary>
/// A troop as the 3D views of menus show it (shop, troop details, spaceship rooms): its model,
/// faction, technique and the minions its abilities bring along.
/// </summary>
public class TroopEntity3DView : IEntity3DView
{
	private readonly TroopTemplate troop;

	public TroopEntity3DView(TroopTemplate troop)
	{
		this.troop = troop;
	}

	public string TroopId
	{
		get { return troop == null ? null : troop.id; }
	}

	public TroopTemplate AsTroopTemplate
	{
		get { return troop; }
	}

	/// <summary>
	/// Troops carry no attachment sockets; only combiners do.
	/// </summary>
	public AttachmentSocketTemplate[] GetAttachments()
	{
		return new AttachmentSocketTemplate[0];
	}

	public FactionConfig GetFaction()
	{
		return troop.GetTroopFaction();
	}

	public UnityAsset GetUiPrefabAsset(bool forceLowLod)
	{
		return troop.GetUiPrefabAsset(forceLowLod);
	}

	public float GetUi3DPortraitScale()
	{
		TroopView view = TroopUtils.GetView(troop);
		return view != null && view.scaleFactor > 0f ? view.scaleFactor : 1f;
	}

	/// <summary>
	/// The troops the troop's abilities spawn, each once, in the order of the abilities.
	/// </summary>
	public TroopTemplate[] GetSpawnedTroops()
	{
		List<TroopTemplate> spawned = new List<TroopTemplate>();
		AbilityTemplate[] abilities = EntityTemplateCommonUtils.GetAbilities(troop);
		if (abilities != null)
		{
			foreach (AbilityTemplate ability in abilities)
			{
				if (ability == null || ability.spawnTroops == null)
				{
					continue;
				}
				foreach (TroopTemplate t in ability.spawnTroops)
				{
					if (t != null && !spawned.Contains(t))
					{
						spawned.Add(t);
					}
				}
			}
		}
		return spawned.ToArray();
	}

	public TechniqueTemplate GetTechnique()
	{
		return troop.GetTechnique();
	}
}
