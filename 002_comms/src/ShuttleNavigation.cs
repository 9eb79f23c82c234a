/*
 * Moves a shuttle entity along timed paths between points of the setup's landing zones. SetShuttle
 * picks the zone and starts the approach. Tick then interpolates the position each frame until the
 * path's last time is reached, which lands the shuttle. Leave switches to the launch path, and
 * reaching its end removes the entity. Follow is the only place that swaps paths and resets the
 * path clock.
 */
using com.torvinex.wolf.config;
using UnityEngine;

/// <summary>
/// A shuttle's flight: it comes in along its landing zone's path to land, waits there, and leaves
/// along the launch path, after which it is gone.
/// </summary>
public class ShuttleNavigation : EntityNavigation
{
	public enum State
	{
		EnteringToHoldingPosition,
		HoldingPosition,
		HoldingPositionToLand,
		EnteringToLand,
		Landed,
		LaunchingToLeave,
		ReturningFromBattle,
		LandedAtHome
	}

	public State state = State.EnteringToLand;

	private ShuttleTemplate shuttle;
	private LandingPadTemplate landingPad;
	private TimedPath currentPath;
	private float pathTime;

	public void SetShuttle(ShuttleTemplate template)
	{
		shuttle = template;
		Position.SetFlyingOverride(true);
		LandingPadTemplate[] zones = World.Setup.CanvasLayout == null ? null : World.Setup.LandingZones;
		if (zones != null && zones.Length > 0)
		{
			// Shuttles are spread over the zones by index: index -5 with 3 zones gives 5 % 3 = 2.
			landingPad = zones[Mathf.Abs(template.index) % zones.Length];
		}
		Follow(landingPad == null ? null : landingPad.holdingToLand, State.EnteringToLand);
	}

	/// <summary>
	/// The last point of the landing path, or where the shuttle is when it has none.
	/// </summary>
	public Vector3 GetLandingSpot()
	{
		if (landingPad != null && landingPad.holdingToLand != null && landingPad.holdingToLand.positions.Length > 0)
		{
			TimedPosition last = landingPad.holdingToLand.positions[landingPad.holdingToLand.positions.Length - 1];
			return new Vector3(last.x, last.y, 0f);
		}
		return CenterPosition;
	}

	public void Leave()
	{
		Follow(landingPad == null ? null : landingPad.launch, State.LaunchingToLeave);
	}

	private void Follow(TimedPath path, State newState)
	{
		state = newState;
		currentPath = path;
		pathTime = 0f;
		// A missing or empty path leaves the shuttle still, so Tick never indexes into it.
		Travelling = path != null && path.positions.Length > 0;
	}

	public override void Tick(float deltaTime)
	{
		if (!Travelling)
		{
			return;
		}
		pathTime += deltaTime;
		TimedPosition[] positions = currentPath.positions;
		TimedPosition last = positions[positions.Length - 1];
		// Reaching the end snaps the shuttle to the last point. A leaving shuttle is removed; any
		// other path ends in Landed, or in LandedAtHome for a peaceful setup.
		if (pathTime >= last.time)
		{
			Position.SetCenterPosition(new Vector3(last.x, last.y, CenterPosition.z));
			Travelling = false;
			if (state == State.LaunchingToLeave)
			{
				Entity.Remove();
			}
			else
			{
				state = World.Setup.IsPeaceful ? State.LandedAtHome : State.Landed;
			}
			return;
		}
		for (int i = 1; i < positions.Length; i++)
		{
			if (pathTime <= positions[i].time)
			{
				TimedPosition from = positions[i - 1];
				TimedPosition to = positions[i];
				float span = to.time - from.time;
				// Linear blend within the segment: with points at times 0, 2 and 4 and pathTime 3,
				// the loop picks i = 2 and t = 0.5. A zero-length span jumps to the segment's end.
				float t = span <= 0f ? 1f : (pathTime - from.time) / span;
				Vector3 next = new Vector3(Mathf.Lerp(from.x, to.x, t), Mathf.Lerp(from.y, to.y, t), CenterPosition.z);
				Position.FacePosition(next);
				Position.SetCenterPosition(next);
				break;
			}
		}
	}

	public override bool IsTargetable()
	{
		return false;
	}
}
