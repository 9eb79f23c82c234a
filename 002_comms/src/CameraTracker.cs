/*
 * Records the battle camera's pan and height as camera player inputs while the director is in the
 * BATTLING stage, driven by both Tick and the camera's drag or zoom event. The first sample is
 * sent straight away with full camera data. After that, an empty input is opened, registered with
 * the input provider, and filled in later once the view has moved enough and enough ticks have
 * passed. Filling MAX_COMMITS inputs ends tracking.
 */
using System;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using UnityEngine;

public class CameraTracker : TileWorldComponent
{
	IsoCamera camera;
	BattleDirector director;

	/// <summary>
	/// Holds the input being built. Null means the last input is finished, and the next call opens
	/// a new one.
	/// </summary>
	PlayerInputTO input = new PlayerInputTO();

	Vector2 start;
	Vector2 end;
	float startFov;
	float endFov;

	uint trackingTick;
	/// <summary>
	/// A large enough move commits the open input only once strictly more than this many ticks have
	/// passed since it was opened.
	/// </summary>
	int COMMIT_INTERVAL = 10;
	/// <summary>
	/// Once this many inputs have been filled, track and startTrackingNextMovement return early and
	/// no more camera inputs are produced.
	/// </summary>
	int MAX_COMMITS = 50;

	bool commited = false;

	bool started;
	int commitCount;

	#region TileWorldComponent

	public CameraTracker()
	{
	}

	public override void OnPromotedToPrimaryWorld()
	{
		camera = WorldView.Current.Camera;
		camera.OnDragOrZoomChange += TrackCamera;

		director = World.FindComponent<BattleDirector>();
	}

	public override void OnDemotedFromPrimaryWorld()
	{
		if (camera != null) camera.OnDragOrZoomChange -= TrackCamera;
	}

	public override void Tick(float deltaTime)
	{
		TrackCamera();
	}

	#endregion

	public void TrackCamera(bool changed)
	{
		TrackCamera();
	}

	public void TrackCamera()
	{
		if (director != null && director.Stage == BattleDirectorStage.BATTLING)
		{
		    Vector2 cam = camera.GetCurrentPan();
		    float fov = camera.CameraHeight;

		    track(cam, fov, World.TickNumber);
		}
	}

	void track(Vector2 cam, float fov, uint tickNumber)
	{
	    // trackingTick is set only when an input is opened, so this skips repeat calls on that
	    // same tick, for example when the event and Tick both fire.
	    if (trackingTick == tickNumber)
		{
			return;
		}

		if(commitCount >= MAX_COMMITS)
		{
			return;
		}

		if (!started)
		{
			input.type = PlayerInputTO.Type.Camera;
			input.camera = new PlayerInputCameraTO
			{
			    fov = fov,
			    x = cam.x,
			    y = cam.y,
			    tickCount = 1,
			};
			World.InputProvider.TrackCamera(input);
			started = true;
			trackingTick = tickNumber;

			input = null;
		}
		else if (input == null)
		{
			startTrackingNextMovement(cam, fov, tickNumber);
		}
        else
        {
	        // Minimal changes to camera go into one input
	        float posChange = (cam - start).sqrMagnitude;
	        float fovChange = Math.Abs(fov - startFov);

			// A move counts when the squared pan distance is over 2 or the height change is over
			// 1. For example, (0,0) to (1,1) gives exactly 2 and does not count. Small changes
			// only refresh the input's tick number.
			if (posChange > 2 || fovChange > 1)
			{
				uint tickCount = tickNumber - trackingTick;
				// Example: an input opened at tick 100 with a large move at tick 110 gives a count
				// of 10 and keeps waiting. At tick 111 it commits with tickCount 11.
				if (tickCount > COMMIT_INTERVAL)
				// Continue updating this input until we need to track
				{
					commitCount++;
					input.type = PlayerInputTO.Type.Camera;
					input.camera = new PlayerInputCameraTO
					{
						fov = fov,
						x = cam.x,
						y = cam.y,
						tickCount = tickNumber - trackingTick,
					};

		            input = null;   // no need to keep updates going for this input
				}				
			}
			else
			{
				// Keep updating the tick
				input.tickNumber = tickNumber;
			}
        }
	}

	void startTrackingNextMovement(Vector2 cam, float fov, uint tickNumber)
	{
		if(commitCount >= MAX_COMMITS)
		{
			return;
		}

		startFov = fov;
		start = cam;
		trackingTick = tickNumber;
		input = new PlayerInputTO();
		input.type = PlayerInputTO.Type.Camera;
		World.InputProvider.TrackCamera(input);
	}
}
