using UnityEngine;

/// <summary>
/// Keeps the battle camera on the deployed combiner while it fights: the camera pans to it when
/// it lands, follows it while one of its technique buttons is chosen, and lets go when the
/// combiner dies or is removed.
/// </summary>
public class CombinerCamera : MonoBehaviour
{
	/// <summary>
	/// Seconds of the pan to the combiner when it lands.
	/// </summary>
	public float PanSeconds = 0.5f;

	private TileEntity combiner;
	private bool following;

	public void StartCameraTask(TileEntity entity)
	{
		combiner = entity;
		if (IsoCamera.Current != null && entity != null)
		{
			IsoCamera.Current.SoftPanToPosition(entity.CenterPosition.x, entity.CenterPosition.y, PanSeconds, null);
		}
	}

	/// <summary>
	/// The combiner was already on the field (the battle was paused): the camera picks it up
	/// again without the landing pan.
	/// </summary>
	public void ResumeCameraTask(TileEntity entity)
	{
		combiner = entity;
		if (following)
		{
			Follow(true);
		}
	}

	/// <summary>
	/// A technique button of the combiner was chosen (follow it), or none is (stop).
	/// </summary>
	public void OnTechniqueButton(DeployTechniqueButton button)
	{
		Follow(button != null && combiner != null);
	}

	/// <summary>
	/// After a pause: lets go of a combiner that is gone.
	/// </summary>
	public void CheckState()
	{
		if (combiner != null && (combiner.IsRemoved || combiner.Status == null || combiner.Status.Health <= 0f))
		{
			Follow(false);
			combiner = null;
		}
	}

	void Follow(bool follow)
	{
		IsoCamera cam = IsoCamera.Current;
		if (cam != null && combiner != null)
		{
			if (follow)
			{
				cam.StartFollowingEntityForTechnique(combiner);
			}
			else
			{
				cam.StopFollowingEntityForTechnique(combiner);
			}
		}
		following = follow;
	}

	void OnDestroy()
	{
		Follow(false);
	}
}
