/*
 * Drives a drone pad's animation through a four-state cycle: Full, Releasing, Empty, Reclaiming.
 * DroneRelease and DroneReturn start the one-shot take-off or landing clip only from the matching
 * idle state. LateUpdate moves to the next idle loop once that clip stops playing.
 * PrepareFor3DPortrait instead stops animation and asynchronously attaches a default drone model
 * at the spawn node.
 */
using com.torvinex.wolf.config;
using UnityEngine;

public class DronePadViewComponent : ViewComponent
{
	//Components
	protected Animation animationComponent = null;

	[SerializeField]
	public VFXNodeHolder VFXNodeHolder;

	public enum DeployState
	{
		Empty = 0,
		Releasing,
		Full,
		Reclaiming
	}

	//Flag used to determine what state the Deployer is in
	protected DeployState currentState;

	#region Unity Lifecycle
	/// <summary>
	/// Cached once. Without an Animation, every clip request is a no-op and LateUpdate never leaves
	/// Releasing or Reclaiming.
	/// </summary>
	private void Awake() 
	{
		animationComponent = GetComponentInChildren<Animation>();			
	}

	public override void OnInit ()
	{
		base.OnInit ();

		PlayAnimationOnModel("full_idle", WrapMode.Loop);
		currentState = DeployState.Full;
	}

	public void PrepareFor3DPortrait(BuildingTemplate template)
	{
		if (animationComponent != null)
		{
			animationComponent.Stop();
		}

		GameObject droneSpawn = GetDroneSpawnNode();
		TroopTemplate droneTemplate = Config.Globals.defaultDroneTemplate;
		
		if(droneSpawn != null && droneSpawn.transform != null && droneTemplate != null) 
		{
			// Captured before the async load, so the callback places the drone at the node's
			// position as of this call.
			Vector3 pos = droneSpawn.transform.position;
			
			UnityAsset prefab = EntityTemplateCommonUtils.GetPrefab(droneTemplate);
			
			if (prefab != null)
			{
				ResourceLoader.Instance.LoadAsync(prefab.id, (loadedPrefab)=>
				                                  {
					if(loadedPrefab != null) 
					{
						GameObject newDrone = Instantiate(loadedPrefab as GameObject) as GameObject;
						if(newDrone != null && droneSpawn != null) 
						{															
							newDrone.transform.position = pos;
							newDrone.transform.parent = droneSpawn.transform;
							newDrone.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
						}
					}
				});
			}				
		}
	}

	public GameObject GetDroneSpawnNode()
	{
		if (VFXNodeHolder != null)
		{
			var fxNodes = VFXNodeHolder.FxNodes;
			if (fxNodes != null)
			{
				return VFXUtils.GetNodeOfType(fxNodes, VFXNodeType.DroneSpawn);
			}
		}

		return null;
	}

	public DeployState GetDeployState()
	{
		return currentState;
	}

	protected void LateUpdate()
	{
		if (animationComponent != null)
		{
			// The end of a clip is detected by isPlaying turning false, which works because
			// take_off and land are played with WrapMode.Once.
			if ((currentState == DeployState.Reclaiming) && (!animationComponent.isPlaying))
			{		
				currentState = DeployState.Full;
				PlayAnimationOnModel("full_idle", WrapMode.Loop);
			}
			else if ((currentState == DeployState.Releasing) && (!animationComponent.isPlaying))
			{
				currentState = DeployState.Empty;
				PlayAnimationOnModel("empty_idle", WrapMode.Loop);
			}
		}
	}
	#endregion


	#region Game Logic
	public void DroneRelease()
	{
		if (currentState == DeployState.Full)
		{			
			currentState = DeployState.Releasing;
			PlayAnimationOnModel("take_off", WrapMode.Once);
		}
	}

	public void DroneReturn()
	{
		if (currentState == DeployState.Empty)
		{
			currentState = DeployState.Reclaiming;
			PlayAnimationOnModel("land", WrapMode.Once);
		}
	}

	private bool PlayAnimationOnModel(string animationId, WrapMode wrapping) 
	{		
		if(animationComponent != null)
		{
			AnimationState anim = animationComponent[animationId];
			
			// Returns false without restarting when the clip is absent or already playing. Callers
			// set currentState regardless of this result.
			if(anim != null && !animationComponent.IsPlaying(anim.name))
			{
				anim.wrapMode = wrapping;
				animationComponent.Play(anim.name);
				return true;
			}
		}
		
		return false;
	}
	#endregion

	/// <summary>
	/// True only in Empty, not while the take-off clip is still Releasing.
	/// </summary>
	public bool HasReleased() 
	{
		return currentState == DeployState.Empty;
	}
}
