/*
 * Static marker drawn once at a given position with a 3.2 radius; its Update does nothing, so it
 * never follows the pointer.
 */
using UnityEngine;

public class DeployTroopTargetView : DeployRadiusView
{
	protected override void Update()
	{
	}

	public static DeployTroopTargetView Create(Vector2 position)
	{
		Vector3 pos = new Vector3(position.x, position.y, 0f);

		GameObject prefab = ResourceLoader.Instance.LoadInto(WorldView.Current.transform, Config.WorldConfig.deployTargetRadius, Vector3.zero);
		DeployTroopTargetView view = null;
		if (prefab)
		{
			view = prefab.GetComponent<DeployTroopTargetView>();
				
		}
		if (view)
		{
			// A range of 3.2 scales to (3.2 - 0.5) * 2 = 5.4.
			view.SetRange(3.2f);
			view.UpdatePosition(pos, true);
		}
		return view;
	}
}
