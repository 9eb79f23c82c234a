/*
 * Marker for placing a troop. It snaps the pointer to a deployable position for the entity
 * template, greys itself out when none exists, and drives an entrance visualiser that previews the
 * troop at the snapped point. The visualiser is created lazily and told of cancels or deploys
 * before the base view tears itself down.
 */
using UnityEngine;

using com.torvinex.wolf.config;

public class DeployTroopRadiusView : DeployRadiusView
{
	private TroopEntranceVisualiser visualiser;
	private EntityTemplate entity;
	/// <summary>
	/// Start value compared against each snapped point to detect a change.
	/// </summary>
	private Vector3 lastPoint = new Vector3(-1f, -1f, 0f);

	private TroopTemplate troop
	{
		get {
			return entity as TroopTemplate;
		}
	}

	public void SetEntity(EntityTemplate entityTemplate)
	{
		entity = entityTemplate;
		// Fixed radius of 2.5, which GetScale turns into a marker scale of 4.
		SetRange(2.5f);

		Update();
	}

	protected override void UpdatePosition(Vector3 wp, bool valid)
	{
		// The preview is hidden while UI covers the touch and shown again once it clears.
		if (RootUI.IsTouchBlockedByUI(false))
		{
			if (visualiser != null)
				visualiser.Hide();
		}
		else
		{
			if (visualiser != null)
				visualiser.Show();
		}

		if (entity == null)
		{
			return;
		}

		Vector3 worldPoint = wp;
		Vector2? deployPos = TileWorld.Primary.Inputs.GetDeployablePositionNear((int)worldPoint.x, (int)worldPoint.y, entity);

		valid = valid && deployPos.HasValue;
		if (deployPos.HasValue)
		{
			worldPoint.x = deployPos.Value.x;
			worldPoint.y = deployPos.Value.y;
		}

		base.UpdatePosition(wp, valid);
		SetColor(!valid ? new Color(0.5f, 0.5f, 0.5f, 0.6f) : Color.white);

		// Recorded even for invalid points, so the preview refreshes only when the point moves,
		// not when validity alone changes.
		if (lastPoint != worldPoint)
		{
			lastPoint = worldPoint;
			if (valid)
			{
				UpdateVisualisation(lastPoint);
			}
		}
	}

	private void UpdateVisualisation(Vector3 pos)
	{
		// Create the prefab instance if neccessary
		if (visualiser == null)
		{
			// Skipped on low-performance devices and for templates that are not troops, leaving no
			// preview.
			if (!WolfDevice.IsLowPerformance && troop != null)
			{
				GameObject prefab = ResourceLoader.Instance.Load(Config.UIConfig.troopEntranceVisualiser) as GameObject;
				if (prefab != null)
				{
					GameObject go = (GameObject)Object.Instantiate(prefab);
					visualiser = go.GetComponent<TroopEntranceVisualiser>();
					visualiser.SetEntityTemplate(troop);
					visualiser.SetDeployPosition(pos);
				}
			}
		}
		else	// Otherwise if the visualiser has been instantiated in the past, simply update it
		{
			visualiser.SetDeployPosition(pos);
		}
	}

	public override void Cancelled()
	{
		if (visualiser != null)
		{
			visualiser.Cancelled();
		}

		base.Cancelled();
	}

	public override void Deployed()
	{
		if (visualiser != null)
		{
			visualiser.Deployed();
		}

		// The sound plays before the base call destroys this object.
		TriggerSoundEvent();

		base.Deployed();
	}

	public static DeployTroopRadiusView Create(EntityTemplate entityTemplate)
	{
		GameObject prefab = ResourceLoader.Instance.LoadInto(WorldView.Current.transform, Config.WorldConfig.deployTroopRadius, Vector3.zero);
		DeployTroopRadiusView view = prefab ? prefab.GetComponent<DeployTroopRadiusView>() : null;
		if (view && entityTemplate != null)
		{
			view.SetEntity(entityTemplate);
		}
		return view;
	}

	private void TriggerSoundEvent()
	{
		if (troop != null)
		{
			string soundEvent = TroopUtils.GetTroopDeploySoundEvent(troop);
			if (!string.IsNullOrEmpty(soundEvent))
			{
				Sound.PostEvent(soundEvent);
			}
		}
	}
}
