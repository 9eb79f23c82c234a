using System;
using System.Collections.Generic;
using com.torvinex.wolf;
using com.torvinex.wolf.config;
using UnityEngine;

/// <summary>
/// Helpers that match VFX templates to named attachment nodes and spawn faction-specific effects on
/// them.
/// </summary>
public static class VFXUtils
{
	/// <summary>
	/// Find a fx in the list of instantiated prefabs
	/// </summary>
	/// <param name="cyclePosition">If the node is part of a sequence of nodes
	/// then specify the position to align the node with.</param>
	/// <returns>Node of type or null</returns>
	public static GameObject GetNodeOfType( ICollection<GameObject> fxNodes, VFXNodeType nodeType, int cyclePosition = -1)
	{
		if (fxNodes != null && fxNodes.Count > 0 && Config.VFXNodeConfig != null)
		{
			// find Node config from nodeType
			VFXNodeNames foundNodeNameConfig = null;
			// No break, so when several configs share a type the last one in the list wins.
			foreach (VFXNodeNames nodeNameConfig in Config.VFXNodeConfig.vfxNodeNames)
			{
				if (nodeNameConfig.type == nodeType)
				{
					foundNodeNameConfig = nodeNameConfig;
				}
			}

			// find matching node in fxNodes
			List<GameObject> foundNodes = new List<GameObject>();
			if (foundNodeNameConfig != null)
			{
				// Matches are collected in config name order, then scene order, so the same object
				// can appear twice if a name is listed twice.
				foreach (string nodeId in foundNodeNameConfig.nodeNames)
				{
					foreach(GameObject fxNode in fxNodes)
					{
						if (fxNode.name == nodeId)
						{
							foundNodes.Add(fxNode);
						}
					}
				}
			}

			// return a matching node, by cycle position or at random
			if (foundNodes.Count > 0)
			{
				int nodeIndex = 0;
				if (cyclePosition > -1)
				{
					int nodeTypeCount = foundNodes.Count;
					// Wraps the cycle position over the matches, e.g. position 5 with 3 matches
					// picks index 2.
					nodeIndex = cyclePosition % nodeTypeCount;
				}
				else
				{
					// The int overload of Random.Range excludes the upper bound, so any of the
					// matches can be picked.
					nodeIndex = UnityEngine.Random.Range(0, foundNodes.Count);
				}

				return foundNodes[nodeIndex];
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the first type whose name list holds the id; on false the out value is the enum's
	/// zero value.
	/// </summary>
	public static bool GetNodeTypeFromNodeId(string nodeId, out VFXNodeType nodeType)
	{
		nodeType = (VFXNodeType)0;

		// find type by node id
		foreach (VFXNodeNames typeName in Config.VFXNodeConfig.vfxNodeNames)
		{
			foreach (string typeNodeId in typeName.nodeNames)
			{
				if (typeNodeId == nodeId)
				{
					nodeType = typeName.type;
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// fxNodes is not read here; only the first template of the type is used, and the faction
	/// prefab overrides the default effect when it resolves.
	/// </summary>
	public static bool FindAssetByType( VFXSetTemplate vfxSet, ICollection<GameObject> fxNodes, VFXNodeType nodeType, FactionConfig faction, out UnityAsset asset)
	{
		asset = null;
		if (vfxSet != null)
		{
			foreach( VFXTemplate nodeConfig in vfxSet.vfx)
			{
				if (nodeConfig.vfxType == nodeType)
				{
					// get asset
					asset = nodeConfig.vfxEffect;

					// replace with faction specific asset
					UnityAsset factionPrefab = FactionUtils.Resolve(nodeConfig.factionPrefab, faction);
					if (factionPrefab != null)
					{
						asset = factionPrefab;
					}

					break;
				}
			}

			if (asset != null)
			{
				return true;
			}
		}
		return false;
	}

	public static bool FindAssetAndNodeByType( VFXSetTemplate vfxSet, ICollection<GameObject> fxNodes, VFXNodeType nodeType, FactionConfig faction, out UnityAsset asset, out GameObject node)
	{
		asset = null;
		node = null;
		if (vfxSet != null)
		{
			foreach( VFXTemplate nodeConfig in vfxSet.vfx)
			{
				if (nodeConfig.vfxType == nodeType)
				{
					// get asset
					asset = nodeConfig.vfxEffect;

					// replace with faction specific asset
					UnityAsset factionPrefab = FactionUtils.Resolve(nodeConfig.factionPrefab, faction);
					if (factionPrefab != null)
					{
						asset = factionPrefab;
					}

					break;
				}
			}

			if (asset != null)
			{
				// find node
				node = GetNodeOfType(fxNodes, nodeType, 0);
				if (node != null)
				{
					return true;
				}
			}
		}
		return false;
	}
		
	/// <summary>
	/// The type name is compared case-insensitively, so "Smoke" and "smoke" both match.
	/// </summary>
	public static bool FindAssetAndNodeByString( VFXSetTemplate vfxSet, ICollection<GameObject> fxNodes, string nodeTypeString, FactionConfig faction, out UnityAsset asset, out GameObject node)
	{
		asset = null;
		node = null;
		if (vfxSet != null)
		{
			// Stays at the zero type when no template matches, but asset is then null and no node
			// is looked up.
			VFXNodeType nodeType = (VFXNodeType)0;
			foreach( VFXTemplate nodeConfig in vfxSet.vfx)
			{
				if (nodeConfig.vfxType.ToString().ToLower() == nodeTypeString.ToLower())
				{
					// get asset
					asset = nodeConfig.vfxEffect;

					// replace with faction specific asset
					UnityAsset factionPrefab = FactionUtils.Resolve(nodeConfig.factionPrefab, faction);
					if (factionPrefab != null)
					{
						asset = factionPrefab;
					}

					nodeType = nodeConfig.vfxType;
					break;
				}
			}

			if (asset != null)
			{
				// find node
				node = GetNodeOfType(fxNodes, nodeType, 0);
				if (node != null)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Spawns the VFX for a specific node type
	/// </summary>
	/// <returns>The root game objects added to the nodes</returns>
	public static List<GameObject> SpawnVFXForType(VFXSetTemplate vfxSet, ICollection<GameObject> fxNodes, VFXNodeType nodeType, FactionConfig faction, bool onlyOne)
	{
		List<GameObject> results = new List<GameObject>();
		if (vfxSet != null)
		{
			foreach( VFXTemplate nodeConfig in vfxSet.vfx)
			{
				if (nodeConfig.vfxType == nodeType)
				{
					// get asset
					UnityAsset asset = nodeConfig.vfxEffect;

					// replace with faction specific asset
					UnityAsset factionPrefab = FactionUtils.Resolve(nodeConfig.factionPrefab, faction);
					if (factionPrefab != null)
					{
						asset = factionPrefab;
					}

					if (asset != null && fxNodes != null)
					{
						// add nodes configured for specific vfx
						List<GameObject> nodes = new List<GameObject>();
						// Explicit node names take precedence over the type lookup; onlyOne limits
						// this branch to the first node found.
						if (nodeConfig.specificNodes.Length > 0)
						{
							foreach (GameObject node in fxNodes)
							{
								if (ArrayUtils.Contains(nodeConfig.specificNodes, node.name))
								{
									nodes.Add(node);
									if (onlyOne)
									{
										break;
									}
								}
							}
						}
						else
						{
							// add nodes of type if no specific nodes configured
							GameObject node = GetNodeOfType(fxNodes, nodeType, 0);
							if (node != null)
							{
								// add to results
								nodes.Add(node);
							}
						}

						foreach (GameObject node in nodes)
						{
							// create model
							Model model = EntityModelFactory.Instance.GetModelForAsset(asset, null, true);
							if (model != null)
							{
								// models that release themselves are not attached
								if (!model.gameObject.GetComponent<VFXAutoReleaser>())
								{
									// attach model to the node
									Attachment.AttachTo(model.gameObject, node.transform);
								}

								// add to results
								results.Add(model.gameObject);
							}
						}
					}
				}
			}
		}

		return results;
	}

}
