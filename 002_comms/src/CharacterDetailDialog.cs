/*
 * Shows one troop's details over a shared 3D background scene and lets the player step through a
 * list of troops. Show loads the dialog prefab and calls Setup. Setup places or creates the
 * background, stores the current troop and list, and wires the view rotater and arrow buttons.
 * UpdateTroopStatus redraws the portraits, status enablers and 3D troop from the current troop,
 * and SetTroopFromOffset changes that troop and redraws. Close resets the background's form state.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.wolf;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using ButtonState = ButtonSymbol.ButtonState;

public class CharacterDetailDialog : BaseDialog {
	[SerializeField]
	private PortraitPanelSymbol[] portraits;
	[SerializeField]
	private TroopStatusEnabler[] enablers;
	[SerializeField]
	private TroopViewRotater viewRotater;
	[SerializeField]
	private ButtonSymbol leftButton;
	[SerializeField]
	private ButtonSymbol rightButton;
	
	private TroopTemplate troop;
	private List<TroopTemplate> allTroops;

	public override bool HasBlurredBackground {
		get {
			return false;
		}
	}

	/// <summary>
	/// Opens on the first unlocked troop, with all unlocked troops as the list to browse; does
	/// nothing when none are unlocked.
	/// </summary>
	public static void Show() {
		var troops = Session.Instance.Profile.Troops.GetTroopsUnlocked();
		if(troops != null && troops.Count > 0)
			Show(troops.First(), troops);
	}

	public static void Show(TroopTemplate troop, List<TroopTemplate> allTroops = null) {
		// Uses the baked config's prefab when the shared config has none set.
		var prefabAsset = Config.Shared.uiConfig.troopDetailDialogPrefab ?? Config.SharedBaked.uiConfig.troopDetailDialogPrefab;
		var prefab = ResourceLoader.Instance.Load(prefabAsset);
		var dialog = RootUI.AddDialogPrefab<CharacterDetailDialog>(prefab);
		dialog.Setup(troop, allTroops);
	}
	
	protected override void Start () {
		base.Start();
	}

	public void Setup(TroopTemplate troop, List<TroopTemplate> allTroops) {
		// An existing background animates to the central position, while a newly created one is
		// placed there directly.
		if (DialogBackgroundSceneView<TroopLeftAndCentralBackgroundView>.Instance) {
			DialogBackgroundSceneView<TroopLeftAndCentralBackgroundView>.Instance.AnimateToCentralPosition();
		}
		else {
			DialogBackgroundSceneView<TroopLeftAndCentralBackgroundView>.Ensure(config => config.uiConfig.teamScreenBackground);
			DialogBackgroundSceneView<TroopLeftAndCentralBackgroundView>.Instance.SetupCentralPosition();
		}
		
		this.troop = troop;
		this.allTroops = allTroops;

		// Runs after the troop is assigned, because UpdateTroopStatus reads it.
		UpdateTroopStatus();

		if (viewRotater) {
			var backgroundView = DialogBackgroundSceneView<TroopLeftAndCentralBackgroundView>.Instance;
			viewRotater.Setup(backgroundView.Camera.transform, backgroundView.TroopContainer.transform, true);
			// Camera animation pauses while the player drags to rotate the troop and resumes when
			// the drag stops.
			viewRotater.OnDragStart += backgroundView.DisableCameraAnimation;
			viewRotater.OnDragStop += backgroundView.EnableCameraAnimation;
		}

		if (leftButton) {
			leftButton.ResetOnClick(HandleLeftTapped);
			// The arrows appear only with at least two troops, so SetTroopFromOffset cannot run on
			// a null or single-item list through them.
			leftButton.gameObject.SetActive(allTroops != null && allTroops.Count > 1);
		}
		if (rightButton) {
			rightButton.ResetOnClick(HandleRightTapped);
			rightButton.gameObject.SetActive(allTroops != null && allTroops.Count > 1);
		}
	}

	/// <summary>
	/// Treats two upgrade paths as equal when they share a troop identity id.
	/// </summary>
	class UpgradePathComparer : IEqualityComparer<TroopUpgradePath> {

		public bool Equals(TroopUpgradePath a, TroopUpgradePath b) {
			return a.troopIdentity_id == b.troopIdentity_id;
		}

		public int GetHashCode(TroopUpgradePath obj) {
			return obj.troopIdentity_id.GetHashCode();
		}
	}

	private void UpdateTroopStatus() {
		TroopLevelTO status;

		// Without a profile, a blank level record carrying only the troop id is used, so the state
		// comes from its default fields.
		if (Session.HasProfile) {
			var profile = Session.Instance.Profile;
			status = profile.Troops.GetTroopLevelByUpgradePathId(troop.troopUpgradePath_id);
		} else {
			status = new TroopLevelTO();
			status.troopId = troop.id;
		}

		var state = TroopUtils.GetTroopState(status);

		if (portraits != null)
			foreach (var portrait in portraits)
				portrait.SetTemplate(troop, false);

		if (enablers != null)
			foreach (var enabler in enablers)
				enabler.Setup(state, true);

		if (DialogBackgroundSceneView<TroopLeftAndCentralBackgroundView>.Instance) {
			var troopView = new TroopEntity3DView(troop);
			// The 3D view is told whether the troop is stasis-locked.
			DialogBackgroundSceneView<TroopLeftAndCentralBackgroundView>.Instance.SetTroop(troopView, TroopUtils.HasState(state, TroopUtils.TroopState.StasisLocked), null);
		}
	}

	public void HandleLeftTapped(ButtonSymbol sym) {
		SetTroopFromOffset(-1);
	}

	public void HandleRightTapped(ButtonSymbol sym) {
		SetTroopFromOffset(1);
	}

	private void SetTroopFromOffset(int delta) {
		int i = allTroops.IndexOf(troop);
		int count = allTroops.Count;
		// Adding count before the modulo keeps the index non-negative. With 4 troops, stepping
		// left from index 0 gives (0+4-1)%4 = 3, the last troop. Stepping right from index 3 gives
		// (3+4+1)%4 = 0.
		int newi = (i + count + delta) % count;

		troop = allTroops[newi];
		UpdateTroopStatus();
	}

	public void TroopViewTapped() {
		if (DialogBackgroundSceneView<TroopLeftAndCentralBackgroundView>.Instance) {
			DialogBackgroundSceneView<TroopLeftAndCentralBackgroundView>.Instance.HandleTap();
		}
	}

	public override void Close() {
		base.Close();
		if (DialogBackgroundSceneView<TroopLeftAndCentralBackgroundView>.Instance) {
			DialogBackgroundSceneView<TroopLeftAndCentralBackgroundView>.Instance.SetChangeFormState(false);
		}
	}

	/// <summary>
	/// Preloads the team screen background asset and passes its progress to the callback.
	/// </summary>
	public static Coroutine Preload(Action<float, float, string> onProgress) {
		return ResourceLoader.Instance.PreloadBySingleAssetId(
			(config) => config.uiConfig.teamScreenBackground_id,
			onProgress
		);
	}
}
