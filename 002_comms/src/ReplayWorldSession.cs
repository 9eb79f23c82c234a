/*
 * Plays back a recorded battle and, when it ends, checks the replay against the recorded result.
 * Determinism logs are kept only in headless sessions, so only there can the log comparison find a
 * mismatch. Destruction is compared in every session. The camera starts at the first recorded
 * camera input, and the setup can take over what happens after the replay.
 */
using System;
using System.Collections;
using System.Linq;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

public class ReplayWorldSession : WorldSessionTyped<ReplayWorldSetup> {

	public ReplayWorldSession () {}

	public override bool RecordDeterminismLogs {
		get { return Session.IsHeadless; }
	}

	public override IEnumerator OnBeforeWorldViewLoaded () {
		SideBar.Remove();
		return base.OnBeforeWorldViewLoaded();
	}

	public override IEnumerator OnAfterWorldViewLoaded (WorldView worldView) {
		if (TypedSetup.IsUserAttackedReplay) {
			worldView.HudUi = ReplayAttackedHud.Show();
		} else {
			worldView.HudUi = ReplayHud.Show();
		}
		InitialPositionCamera();
		yield break;
	}

	/// <summary>
	/// Uses only the first CAMERA input among the recorded inputs. With none, the camera is left
	/// where it is. Both moves are given zero as their duration.
	/// </summary>
	private void InitialPositionCamera() {
		PlayerInputTO cameraInput = null;
		foreach (PlayerInputTO playerInput in TypedSetup.resultTo.replay.inputs) {
			if (playerInput.type == PlayerInputTO.Type.CAMERA) {
				cameraInput = playerInput;
				break;
			}
		}
		if (cameraInput != null) {
			WorldView.Current.Camera.SoftPanToPosition(cameraInput.camera.x, cameraInput.camera.y, 0f, null);
			WorldView.Current.Camera.AnimateCameraHeight(cameraInput.camera.fov, 0f, null);
		}
	}

	public override void OnEndOfSession() {
		BattleResultTO sourceResult = TypedSetup.resultTo;
		BattleDirector battleDirector = World.FindComponent<BattleDirector>();
		// The check runs only when a source result exists and the replay reached POST_BATTLE
		// without a retreat.
		if (sourceResult != null && battleDirector != null && 
		    battleDirector.Stage == BattleDirectorStage.POST_BATTLE && 
		    !battleDirector.UserRetreated) {
			int destruction = battleDirector.GetDestructionDonePercent();
			string debugOutput = World.WorldSession.GetDebugLog();
			// Out of sync when destruction differs, or when both logs are present and still differ
			// after StripNonDeterministicLog drops the '#' lines. For example, 64 vs 64 with
			// identical stripped logs passes, while 64 vs 70 fails whatever the logs say.
			if (destruction != sourceResult.destruction ||
			    (!string.IsNullOrEmpty(sourceResult.debugInfo) &&
			    !string.IsNullOrEmpty(debugOutput) &&
					!WorldSession.StripNonDeterministicLog(sourceResult.debugInfo).Equals(WorldSession.StripNonDeterministicLog(debugOutput)))) {
				string errorText = "Battle replay out of sync: destruction in replay " + destruction + " vs  " + sourceResult.destruction + " from original.";
				errorText += "\nbattleId " + sourceResult.battleId;
				if (!string.IsNullOrEmpty(sourceResult.contestNodeId)) {
					errorText += ", contestNodeId " + sourceResult.contestNodeId;
				}
				if (!string.IsNullOrEmpty(sourceResult.campaignId)) {
					errorText += ", campaignId " + sourceResult.campaignId;
				}
				errorText += "\nCanHaveUpgradingState " + TypedSetup.CanHaveUpgradingState;
				errorText += "\nREPLAY REPORT:\n" + debugOutput;
				errorText += "\nSOURCE REPORT:\n" + sourceResult.debugInfo;
				if (sourceResult.defenderPerkIds != null && sourceResult.defenderPerkIds.Length > 0) {
					errorText += "\ndefenderPerkIds " + string.Join(", ", sourceResult.defenderPerkIds.ToArray());
				}
				if (sourceResult.attackerPerkIds != null && sourceResult.attackerPerkIds.Length > 0) {
					errorText += "\nattackerPerkIds " + string.Join(", ", sourceResult.attackerPerkIds.ToArray());
				}
				Logger.Error(ErrorCodes.ReplayOutOfSync, errorText);
			} else if (string.IsNullOrEmpty(sourceResult.debugInfo)) {
				Logger.InfoCh("tileworld", "There was no debug info in source, so we are not too sure if replay exactly matched.");
			} else {
				Logger.InfoCh("tileworld", "Replay matched up to source! WELL DONE!");
			}
		}

		// An override replaces the base navigation; it runs after the sync check.
		if (TypedSetup.EndedReplayOverride != null) {
			TypedSetup.EndedReplayOverride();
		} else {
			base.OnEndOfSession();
		}
	}
}
