/*
 * Tracks a live PVP battle. It reads the player's battle streak when the world is attached and the
 * castle level once entities exist. It then subscribes to the battle director and the input
 * processor, so deploys and retreats are sent as analytics events and reaching the post-battle
 * stage enqueues a save command. InitialEntitiesPopulated reads World, so it must run after
 * SetWorld. The view-loading hooks reuse the shared battle intro tasks, and a restored battle
 * pauses the world behind a resume dialog before normal arrival. At the end, feature flags and the
 * setup's contest node decide which screen comes next.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

public class PVPBattleWorldSession : WorldSessionTyped<PVPWorldSetup> {

	private int initialBattleStreak;
	private int castleLevel;
	private bool castleDestroyed;

	public PVPBattleWorldSession () {}

	/// <summary>
	/// Always on for live PVP, so the base class's DoRecordLog writes engine log lines into its
	/// debug log.
	/// </summary>
	public override bool RecordDeterminismLogs {
		get { return true; }
	}

	public override void SetWorld (TileWorld world) {
		base.SetWorld(world);
		// Read once here, so every analytics event of this battle reports, as pv_node, the streak
		// as it stood when the world was attached.
		initialBattleStreak = Session.Instance.Profile.Records.BattleStreak;
	}

	public override void InitialEntitiesPopulated() {
		// Captured once entities exist and passed to the save command when the battle finishes.
		castleLevel = World.DefensiveOwner.CastleLevel;
		BattleDirector battleDirector = World.BattleDirector;
		// Only the POST_BATTLE stage triggers the save; every other stage change is only logged.
		battleDirector.StageChanged += stage => {
			Logger.InfoCh("UI", "stage change", stage);
			if (stage == BattleDirectorStage.POST_BATTLE) {
				OnBattleFinish();
			}
		};
		World.InputProcessor.OnPreProcess += OnInput;
		battleDirector.OnRetreat += OnRetreat;
		battleDirector.OnCastleDestroyed += OnCastleDestroyed;
	}

	public void OnBattleFinish() {
		comms.SaveBattleCommand.CreateAndEnqueue(Session.Instance.Profile, World, castleLevel);
	}

	public void OnCastleDestroyed() {
		castleDestroyed = true;
	}

	/// <summary>
	/// Runs before each player input is processed. Only the five deploy and technique input types
	/// set type. Any other input leaves type empty and sends no event, and so does an input whose
	/// id is null or empty.
	/// </summary>
	public void OnInput(PlayerInputTO input) {
		string transactionId = TypedSetup.battleId;
		// Fallback used when the world, its battle setup or its zone is missing.
		string battlezone = "NA";
		if (World != null && World.BattleSetup != null && World.BattleSetup.battleZone != null) {
			battlezone = World.BattleSetup.battleZone.id;
		}
		string type = string.Empty;
		string item_type = string.Empty;
		switch (input.type) {
		case PlayerInputTO.Type.DEPLOY_TROOP: 
			type = input.deployTroop.troopId;
			item_type = "troop";
			break;
		case PlayerInputTO.Type.DEPLOY_COMBINER:
			type = input.deployCombiner.combinerId;
			item_type = "troop";
			break;
		case PlayerInputTO.Type.DEPLOY_BOOST:
			type = input.deployBoost.boostId;
			item_type = "boost";
			break;
		case PlayerInputTO.Type.UNIT_TECHNIQUE:
			type = input.unitTechnique.troopId;
			item_type = "technique";
			break;
		case PlayerInputTO.Type.COMBINER_TECHNIQUE:
			type = input.combinerTechnique.combinerLevelTemplateId;
			item_type = "technique";
			break;
		}
		if (!string.IsNullOrEmpty(type) && !string.IsNullOrEmpty(item_type)) {
			string name = ("pvp.deploy");
			var properties = new Dictionary<string, string>();
			properties.Add("transaction_id", transactionId);
			properties.Add("ig_item", type);
			properties.Add("pv_node", initialBattleStreak.ToString());
			properties.Add("pv_battlezone", battlezone);
			// bool.ToString gives "True" or "False", depending on whether OnCastleDestroyed has
			// fired before this input.
			properties.Add("pv_hq_destroy", castleDestroyed.ToString());
			properties.Add("ig_currency_type_spend", "Mana");
			properties.Add("ig_currency_quantity_spend", "0");
			properties.Add("ig_item_group", item_type);

			Analytics.TrackEvent(name, properties);
		}
	}

	/// <summary>
	/// Sends the same battle id, streak and zone as deploy events, plus the profile's max squad
	/// power and the current squad power of the setup's user player.
	/// </summary>
	public void OnRetreat() {
		string transactionId = TypedSetup.battleId;
		string battlezone = "NA";
		if (World != null && World.BattleSetup != null && World.BattleSetup.battleZone != null) {
			battlezone = World.BattleSetup.battleZone.id;
		}

		string name = ("pvp.retreat");
		var properties = new Dictionary<string, string>();
		properties.Add("transaction_id", transactionId);
		properties.Add("pv_node", initialBattleStreak.ToString());
		properties.Add("pv_battlezone", battlezone);
		properties.Add("ig_item_group", "battle");
		properties.Add("pv_max_squad_power", Session.Instance.Profile.Troops.GetMaxSquadPower().ToString());
		properties.Add("pv_selected_squad_power", Setup.UserPlayer.Profile.Squads.GetCurrentSquadPower().ToString());

		Analytics.TrackEvent(name, properties);
	}

	public override IEnumerator OnBeforeWorldViewLoaded () {
		SideBar.Remove();
		return this.BeforeBattleViewLoadedTask();
	}

	public override IEnumerator OnAfterWorldViewLoaded (WorldView worldView) {
		return this.AfterBattleViewLoadedTask(worldView);
	}

	public override IEnumerator OnWorldViewArrival (WorldView worldView, SceneFlightPlan flightPlan) {
		// A restored battle shows the resume dialog before the base arrival runs.
		if (TypedSetup.IsRestoredBattle) {
			yield return worldView.StartCoroutine(RestoreDialogSeq(worldView));
		}
		yield return base.OnWorldViewArrival (worldView, flightPlan);
	}

	private IEnumerator RestoreDialogSeq (WorldView worldView) {
		// Waits one frame before pausing the world and showing the dialog.
		yield return null;

		// Show dialog first and loop here until user "closes" it
		World.Paused = true;
		BaseDialog d = ResumeBattleDialog.Show ();
		// A null dialog ends the wait at once; otherwise the world stays paused until the dialog
		// reports closed.
		while (d != null && !d.IsClosed) {
			yield return null;
		}
		World.Paused = false;
	}

	public override void OnEndOfSession() {
		// The checks run in order: advancing the PVP stage beats a contest node, and the raid
		// screen also needs an alliance. With neither, the base class goes home or to the last
		// attack.
		if (TypedSetup.AdvancePvpBattleStage && ClientFeatureFlags.IsFeatureEnabled(ClientFeatureFlags.ClientFeatureType.BattleMenuAfterBattle)) {
			Session.Instance.Scenes.GoToBattleSelectScreenFromBattle(false);
		} else if (!string.IsNullOrEmpty(TypedSetup.ContestNodeId) && ClientFeatureFlags.IsFeatureEnabled(ClientFeatureFlags.ClientFeatureType.RaidMenuAfterBattle) && Session.Instance.MyAlliance != null) {
			Session.Instance.Scenes.GoToRaidScreenFromBattle();
		} else {
			base.OnEndOfSession();
		}
	}

	public override void ShowPostBattleScreen () {
		// A non-empty contest node id picks the war post-battle screen instead of the regular one.
		if (!string.IsNullOrEmpty(TypedSetup.ContestNodeId)) {
			PostWarBattleScreen.Show(World);
			return;
		}
		
		PostBattleManager.Show(World);
	}
}
