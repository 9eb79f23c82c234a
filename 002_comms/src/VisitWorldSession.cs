/*
 * Shows a base for viewing, with a visit HUD and a camera that starts on the defender's castle and
 * plays an intro animation. The setup may override the exit.
 */
using System.Collections;
using Holoville.HOTween;
using UnityEngine;

public class VisitWorldSession : WorldSessionTyped<VisitWorldSetup> {

	public VisitWorldSession () {}

	public override IEnumerator OnAfterWorldViewLoaded (WorldView worldView) {
		worldView.HudUi = VisitHud.Show();
		yield break;
	}

	public override IEnumerator OnWorldViewArrival (WorldView worldView, SceneFlightPlan flightPlan) {
		if (World != null && World.DefensiveOwner != null) {
			TileEntity castle = World.DefensiveOwner.Castle;
			if (castle != null && worldView) {
				IsoCamera cam = worldView.Camera;
				if (cam != null) {
					Vector3 pos = castle.CenterPosition;
					// Lerp from max to min at 0.8 lands 20% of the way from minZoom to maxZoom.
					// With min 10 and max 30, that is 30 + 0.8 × (10 − 30) = 14.
					float targetZoom = Mathf.Lerp(cam.maxZoom, cam.minZoom, 0.8f);
					cam.AnimateCameraHeight(targetZoom, 0f, null);
					cam.JumpToSmoothPos();

					cam.HardPanToPosition(pos.x, pos.y, 0f, (TweenParms)null);
					cam.JumpToSmoothPos();

					// Animation
					cam.StartCanvasIntro (castle);
				}
			}
		}
		yield break;
	}
	
	public override void OnEndOfSession() {
		if (TypedSetup.ExitOverride == null) {
			base.OnEndOfSession();
		} else {
			TypedSetup.ExitOverride();
		}
	}
}
