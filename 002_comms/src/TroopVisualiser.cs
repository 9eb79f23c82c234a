using System.Collections.Generic;
using com.torvinex.wolf.config;
using UnityEngine;

/// <summary>
/// Shows, before a deploy, the way a unit will come in: a line of markers along its spawn path to
/// the deploy point.
/// </summary>
public class TroopVisualiser : MonoBehaviour
{
	/// <summary>
	/// Copied for each point of the path.
	/// </summary>
	public GameObject PathMarker;

	protected EntityTemplate entityTemplate;

	protected Vector3 deployPosition;

	private readonly List<GameObject> markers = new List<GameObject>();

	public void SetEntityTemplate(EntityTemplate template)
	{
		entityTemplate = template;
	}

	public void SetDeployPosition(Vector3 position)
	{
		deployPosition = position;
		transform.position = TileViewUtils.ModelToView(position);
	}

	/// <summary>
	/// The points the unit passes, in world coordinates.
	/// </summary>
	protected virtual List<Vector3> GetSpawnPath()
	{
		return new List<Vector3>();
	}

	public void Regenerate()
	{
		ClearMarkers();
		if (PathMarker == null)
		{
			return;
		}
		foreach (Vector3 point in GetSpawnPath())
		{
			GameObject marker = (GameObject)Instantiate(PathMarker);
			marker.transform.parent = transform;
			marker.transform.position = TileViewUtils.ModelToView(point);
			markers.Add(marker);
		}
	}

	public void Show()
	{
		gameObject.SetActive(true);
		Regenerate();
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// The unit is on its way; the preview is no longer needed.
	/// </summary>
	public void Deployed()
	{
		ClearMarkers();
		Release();
	}

	public void Cancelled()
	{
		ClearMarkers();
		Release();
	}

	private void Release()
	{
		Model model = GetComponent<Model>();
		if (model != null)
		{
			model.Release();
		}
		else
		{
			Destroy(gameObject);
		}
	}

	private void ClearMarkers()
	{
		foreach (GameObject marker in markers)
		{
			if (marker)
			{
				Destroy(marker);
			}
		}
		markers.Clear();
	}
}
