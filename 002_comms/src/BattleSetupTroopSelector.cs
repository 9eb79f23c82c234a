/*
 * Drives the pre-battle squad picker dialog. It waits for the UI scene transition to fade in,
 * loads the 3D troop view and binds each shuttle slot to a 3D container. It then fills the shuttle
 * from an override or from the profile's active squad. Tapping a slot opens a troop picker whose
 * choice updates that slot and the power ticker, and Update recomputes the coin cost of skipping
 * return times every frame. Confirming is gated on finishedSetup, the minimum troop count, return
 * times and an optional fill-the-shuttle flag; it then saves the active squad and invokes
 * OnConfirm. Squad paging saves the current slots before loading another index, and a locked
 * screen lies past either end when more squad slots exist than are owned.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using com.torvinex.wolf.config;
using UnityEngine;

public class BattleSetupTroopSelector : BaseDialog
{
	/// <summary>
	/// Left null by Show unless given, in which case DoSetup fills it with the profile's unlocked
	/// troops; either way it is sorted strongest first. OnDestroy compares its count with the
	/// battle-available list.
	/// </summary>
	private List<TroopTemplate> troopsAvailable;
	/// <summary>
	/// When null, DoSetup falls back to the profile's active shuttle.
	/// </summary>
	private TroopShuttle shuttleOverride;

	/// <summary>
	/// Called by ConfirmSelection after the squad is saved, and only once setup has finished.
	/// </summary>
	public Action OnConfirm;

	[SerializeField]
	ShuttleWidget shuttleWidget;

	/// <summary>
	/// Set at the end of DoSetup; both confirm paths ignore clicks before that.
	/// </summary>
	bool finishedSetup = false;

	[SerializeField]
	ResourceAmountSymbol costToBattle;

	[SerializeField]
	ResourceAmountSymbol costToBattle2;

	/// <summary>
	/// Localisation keys for the confirm button: confirmKey when there is no battle cost, battleKey
	/// otherwise (see SetCostToBattle).
	/// </summary>
	[SerializeField]
	string confirmKey;
	[SerializeField]
	string battleKey;

	[SerializeField]
	LabelSymbol buttonLabel;

	[SerializeField]
	UILabel currentSquadPowerText;

	[SerializeField]
	NumberTickerLabel currentSquadPowerValue;

	[SerializeField]
	UILabel desiredSquadPowerText;

	[SerializeField]
	NumberTickerLabel desiredSquadPowerValue;

	/// <summary>
	/// Recommended power from Show. Zero or less hides the recommended-power widgets, and the
	/// current-power ticker then gets no target.
	/// </summary>
	int desiredPower = 0;

	[SerializeField]
	ButtonSymbol payToSkipButton;

	[SerializeField]
	ResourceAmountSymbol payToSkipCost;

	/// <summary>
	/// Last summed skip cost. The -1 makes a first-frame total of zero still count as a change, so
	/// the skip widgets get set on the first frame.
	/// </summary>
	private int lastCost = -1;

	[SerializeField]
	GameObject containerWithSkip;
	[SerializeField]
	GameObject containerWithoutSkip;
	[SerializeField]
	BattleConfirmDialog battleConfirmPrefab;

	#region Squads
	[SerializeField]
	UILabel squadNumberLabel;

	[SerializeField]
	GameObject squadSelect;

	[SerializeField]
	ExtendedCountdown combinerActive;

	[SerializeField]
	GameObject combinerInactive;

	[SerializeField]
	GameObject combinerUnavailable;

	[SerializeField]
	SquadUnlockConfirmation SquadUnlockConfirmation;

	[SerializeField]
	SquadUnlockPanel SquadUnlockPanel;

	[SerializeField]
	GameObject Footer;

	/// <summary>
	/// True while the pager shows the locked squad-slot screen; saving and slot taps are skipped
	/// then.
	/// </summary>
	bool onLockedScreen;
	#endregion

	#region Overrides

	public override bool HasBlurredBackground
	{
		get { return false; }
	}

	protected override void Start()
	{
		base.Start();
		
		Sound.SwitchMusic( Sound.Music.TroopSelect );

		Setup();
	}

	#endregion

	#region Setup

	void Setup()
	{
		StartCoroutine(DoSetup());
	}

	/// <summary>
	/// The order matters. The transition is shown and one frame is yielded before its state is
	/// polled. The troop view prefab is loaded before its singleton Instance is used. finishedSetup
	/// is set only after the slots, squads and combiners are ready.
	/// </summary>
	IEnumerator DoSetup()
	{
		Transition.Lock transition = Transition.Show(TransitionType.UiScene);

		yield return null;

		// Waits until the transition is no longer fading in before touching any labels.
		while (Transition.State == TranstionState.FadingIn)
		{
			yield return null;
		}		

		if (currentSquadPowerText != null)
		{
			currentSquadPowerText.text = Lang.Tran("troopSelectCurrentPower", "Current Squad Power");
		}

		if (desiredPower > 0)
		{
			if (desiredSquadPowerText != null)
			{
				desiredSquadPowerText.text = Lang.Tran("troopSelectRecommendedPower", "Recommended Squad Power");
			}

			if (desiredSquadPowerValue != null)
			{
				desiredSquadPowerValue.SetValue(desiredPower);
			}
		}
		else
		{
			GameObjectUtils.SetActiveIfExists(desiredSquadPowerValue, false);
			GameObjectUtils.SetActiveIfExists(desiredSquadPowerText, false);
		}

		if (currentSquadPowerValue != null)
		{
			if (desiredPower > 0)
			{
				currentSquadPowerValue.SetDesiredValue(desiredPower);
			}
			// Computed before shuttleWidget.Setup, so it reflects whatever the slots hold at this
			// point; PopulateSquadDetails recomputes it once the shuttle is loaded.
			currentSquadPowerValue.SetValue(CalculateCurrentSquadPower());
		}

		UserProfile profile = Session.Instance.InitUserProfile();
		if (troopsAvailable == null)
		{
			troopsAvailable = profile.Troops.GetTroopsUnlocked();
		}

		TroopShuttle shuttle = shuttleOverride;
		if (shuttle == null)
		{
			// by default, load the user's UserProfile shuttle
			shuttle = profile.Squads.GetActiveShuttle();
		}

		profile.Squads.MaybeEmptyOrFillShuttle(shuttle);

		PlayerTroops profTroops = profile.Troops;
		if (profTroops != null)
		{
			// Sorts strongest first by power at each troop's technique level. For example, a at
			// 120 and b at 300 gives 300 - 120 = 180 > 0, so b goes ahead. A pair with a null
			// entry compares equal.
			troopsAvailable.Sort((TroopTemplate a, TroopTemplate b) => {
				if (a == null || b == null)
				{
					return 0;
				}

				return TroopUtils.GetTroopPower(b, profTroops.GetTechniqueLevelForTemplate(b)) -
                    TroopUtils.GetTroopPower(a, profTroops.GetTechniqueLevelForTemplate(a));
			});
		}

		// Ensure receives the loaded prefab as a GameObject, and a frame is yielded after loading
		// before Instance is read.
		yield return ResourceLoader.Instance.LoadAsync(Config.Shared.uiConfig.TroopSelectViewPrefab_id, delegate (UnityEngine.Object prefab) {
			DialogBackgroundSceneView<TroopSelectView>.Ensure(prefab as GameObject);
		});

		yield return null;

		shuttleWidget.Setup(shuttle);
		shuttleWidget.gameObject.SetActive(true);

		// The slot count drives both the 3D view setup and the binding loop; the container list is
		// indexed by slot, so it must hold at least numSlots entries.
		int numSlots = shuttleWidget.TroopSlots.Count;

		DialogBackgroundSceneView<TroopSelectView>.Instance.SetUp(numSlots);
		List<Troop3DContainer> troopContainers = DialogBackgroundSceneView<TroopSelectView>.Instance.GetActiveTroopContainers();

		for (int slotIndex = 0; slotIndex < numSlots; slotIndex++)
		{
			ShuttleTroopSlot troopSlot = shuttleWidget.TroopSlots[slotIndex];
			troopSlot.SetTroop3DContainer(troopContainers[slotIndex]);
			// A change event on any slot opens the troop picker through Handle3DTroopTap.
			troopSlot.ShuttleTroopChanged += Handle3DTroopTap;
		}

		// When a new squad slot has been earned, the squad count is updated and the unlock
		// confirmation is shown; otherwise the confirmation is refreshed but hidden.
		bool updateToSlots = profile.Squads.HasNewSquadSlot();

		if (updateToSlots)
		{
			profile.Squads.UpdateSquadCount();
		}

		if (SquadUnlockConfirmation != null)
		{
			SquadUnlockConfirmation.Refresh();
			SquadUnlockConfirmation.gameObject.SetActive(updateToSlots);
		}

		// Labels the squad pager with the shuttle's index; onLockedScreen is still false here, so
		// the footer shows.
		PopulateSquadDetails(shuttle.GetIndex());

		SetUpCombiners();

		// Releases the transition lock taken at the start of the coroutine.
		transition.Release();

		finishedSetup = true;

		Analytics.ReportTroopsAvailable(troopsAvailable);
	}

	/// <summary>
	/// Sums the base power of each filled slot, without technique level (unlike the sort in
	/// DoSetup). Returns 0 when the widget is missing or every slot is empty.
	/// </summary>
	int CalculateCurrentSquadPower()
    {
        int currentSquadPower = 0;

        if (shuttleWidget != null)
        {
            foreach (ShuttleTroopSlot troopSlot in shuttleWidget.TroopSlots)
            {
                var troop = troopSlot.TroopTemplate;
                if (troop != null)
                {
                    currentSquadPower += TroopUtils.GetTroopPower(troop);
                }
            }
        }

        return currentSquadPower;
    }

	/// <summary>
	/// Records the troop count and current time only when the unlocked list from DoSetup or Show is
	/// as long as the battle-available list. The cached troop picker dialog is killed in every
	/// case.
	/// </summary>
	public void OnDestroy()
	{
		if (Session.Exists)
		{
			if (Session.Instance.Profile != null)
			{
				List<TroopTemplate> troopsAvailableForBattle = Session.Instance.Profile.Troops.GetTroopsAvailableForBattle();
				if (troopsAvailable != null && troopsAvailableForBattle != null && troopsAvailable.Count == troopsAvailableForBattle.Count)
				{
					RoosterUtils.SetCountAndCurrentTime(RoosterType.TroopsAvailableCount, troopsAvailable.Count, RoosterType.TroopsViewTime);
				}
			}
		}

		TroopSelectorDialog.KillCachedDialog();
	}

#endregion

	/// <summary>
	/// Clears the setup's shuttle before copying the slots into it; a null shuttle leaves the setup
	/// untouched.
	/// </summary>
	public void PopulateToBattleWorldSetup(WorldSetup setup)
	{
		if (setup.Shuttle != null)
		{
			setup.Shuttle.ClearTroops();

			if (shuttleWidget != null)
			{
				shuttleWidget.PopulateToShuttle(setup.Shuttle);
			}
		}
	}

	#region Buttons

	/// <summary>
	/// Closing also saves the active squad, so edits are kept without confirming, unless the locked
	/// screen is showing.
	/// </summary>
	public override void Close()
	{
		base.Close();

		SaveAndUpdateBattleSetups();
	}

	void ConfirmSelection()
	{
		if (finishedSetup)
		{
			SaveAndUpdateBattleSetups();

			if (OnConfirm != null)
			{
				OnConfirm();
			}
		}
	}

	/// <summary>
	/// Skipped on the locked screen, where the slots have been emptied and hold no squad.
	/// </summary>
	void SaveAndUpdateBattleSetups()
	{
		if (!onLockedScreen)
		{
			int current = Session.Instance.Profile.Squads.GetActiveSquadIndex();
			SaveSquadToIndex(current);

			var profile = Session.Instance.Profile;
			profile.Squads.UpdateBattleSetups();
		}
	}

	/// <summary>
	/// Sums the coin cost of each filled slot whose troop is still returning and asks Requirements
	/// to take that sum. On success it enqueues one skip command per such troop, with that troop's
	/// own cost and remaining milliseconds. Costs are recalculated inside the callback, so they use
	/// the remaining time at payment. A zero total asks for nothing.
	/// </summary>
	public void PayToSkipClicked()
	{
		int totalCost = 0;

		if (shuttleWidget != null)
		{
			foreach (ShuttleTroopSlot troopSlot in shuttleWidget.TroopSlots)
			{
				if (troopSlot.HasTroop())
				{
					TroopTemplate troop = troopSlot.TroopTemplate;

					if (troop != null)
					{
						if (!TroopReturnTimeUtil.CanTroopBeUsed(troop.troopUpgradePath))
						{
							TimeSpan timeLeft = TroopReturnTimeUtil.TimeRemainingForTroop(troop.troopUpgradePath);
							totalCost += TimeCost.GetCostForReturnTime(timeLeft);
						}
					}
				}
			}
		}

		if (totalCost > 0)
		{
			Resource cost = new Resource();
			cost.amount = totalCost;
			cost.type = ResourceType.Coin;

			Requirements.Act(cost, result =>
			{
				if (result.Success)
				{
					foreach (ShuttleTroopSlot troopSlot in shuttleWidget.TroopSlots)
					{
						if (troopSlot.HasTroop())
						{
							TroopTemplate troop = troopSlot.TroopTemplate;

							if (troop != null)
							{
								if (!TroopReturnTimeUtil.CanTroopBeUsed(troop.troopUpgradePath))
								{
									TimeSpan timeLeft = TroopReturnTimeUtil.TimeRemainingForTroop(troop.troopUpgradePath);
									int troopCost = TimeCost.GetCostForReturnTime(timeLeft);
									Resource paymentCost = new Resource();
									paymentCost.amount = troopCost;
									paymentCost.type = ResourceType.Coin;
									comms.PayToSkipTroopReturnTimeCommand.CreateAndEnqueue(troop.id, paymentCost, (long)timeLeft.TotalMilliseconds);
								}
							}
						}
					}
				}
			});
		}
	}

	/// <summary>
	/// The checks run in order, and each failure shows a dialog and returns: minimum troop count,
	/// then troops still returning (when return time is enabled), then empty slots under
	/// ForceUserToFillShuttle. An AttackWarNodeCommand with no alliance of one's own just closes
	/// the dialog.
	/// </summary>
	public void ConfirmSelectionIfLegal()
	{
		if (finishedSetup)
		{
			int minimumTroops = GameFeatures.Instance.Battle_MinimumTroopsAllowed;
			bool enoughTroopsExist = shuttleWidget.GetBattleTroops().Count >= minimumTroops;

			if (enoughTroopsExist)
			{
				if (TroopReturnTimeUtil.IsReturnTimeEnabled())
				{
					StringBuilder unavailableTroopExplanations = new StringBuilder();
					unavailableTroopExplanations.AppendLine(Lang.Tran("troops_return_time_not_met",
						"You can not go to battle as some of your troops are still returning"));

					// Each troop is looked up by config id to reach its upgrade path. Any troop
					// still returning adds its reason to the message and blocks the launch.
					var troopLists = shuttleWidget.GetBattleTroops();
					foreach (var troop in troopLists)
					{
						var result = Config.Shared.GetTroopById(troop.troopConfigId);
						if (result != null)
						{
							if (result.troopUpgradePath != null)
							{
								if (!TroopReturnTimeUtil.CanTroopBeUsed(result.troopUpgradePath))
								{
									unavailableTroopExplanations.AppendLine(TroopReturnTimeUtil.GetTroopUnavailableReasonString(result.troopUpgradePath));
									enoughTroopsExist = false;
								}
							}
						}
					}

					if (!enoughTroopsExist)
					{
						BasicDialog.Show(unavailableTroopExplanations.ToString());
						return;
					}
				}
			}

			if (enoughTroopsExist && ClientFeatureFlags.IsFeatureEnabled(ClientFeatureFlags.ClientFeatureType.ForceUserToFillShuttle))
			{
				// Counts empty slots, then caps that count at the number of battle-available
				// troops whose identity is not already in the profile's active shuttle. For
				// example, 3 empty slots with 1 such troop asks for 1. With no active shuttle the
				// cap stays 0 and no prompt is shown.
				int slotsToFill = 0;
				foreach (ShuttleTroopSlot troopSlot in shuttleWidget.TroopSlots)
				{
					if (!troopSlot.HasTroop())
					{
						slotsToFill++;
					}
				}

				if (slotsToFill > 0)
				{
					// we only need to fill with availableTroops, not the all troops unlocked
					UserProfile profile = Session.Instance.Profile;
					PlayerTroops playerTroops = profile.Troops;
					List<TroopTemplate> availableTroops = playerTroops.GetTroopsAvailableForBattle();
					int maxRequiredSlotsToFill = 0;

					TroopShuttle battleShuttle = Session.Instance.Profile.Squads.GetActiveShuttle();
					if (battleShuttle != null)
					{
						foreach (TroopTemplate troop in availableTroops)
						{
							// check to see if this troop is in the fullsquad shuttle
							bool matchFound = true;
							// matchFound ends true only when no troop in the shuttle shares this
							// troop's identity.
							foreach (TroopTemplate troop2 in battleShuttle.GetTroops())
							{
								if (troop.troopUpgradePath.troopIdentity == troop2.troopUpgradePath.troopIdentity)
								{
									matchFound = false;
									break;
								}
							}
							if(matchFound) maxRequiredSlotsToFill++;
						}
					}

					if (slotsToFill > maxRequiredSlotsToFill)
					{
						slotsToFill = maxRequiredSlotsToFill;
					}
				}

				if (slotsToFill > 0)
				{
					if (slotsToFill == 1)
					{
						BasicDialog.Show(Lang.Tran("troop-shuttle-not-filled-singular", 
							"You need to add another troop to the shuttle before you can launch"));
					}
					else
					{
						BasicDialog.Show(Lang.Tran("troop-shuttle-not-filled-plural",
							new Dictionary<string, string>() { { "quantity", slotsToFill.ToString() } },
							"You need to add another [quantity] more troops to the shuttle before you can launch"));
					}

					return;
				}
			}

			if ((command is comms.AttackWarNodeCommand) && Session.Instance.MyAlliance == null)
			{
				// If you are in another alliance and you are attacking someone else's fortress in war then don't allow
				// the command to be sent as the server will reject it
				Close();
				return;
			}

			if (enoughTroopsExist)
			{
				ConfirmSelection();		// First game should connect / setup battle.
				Confirmed = true;		// Then subsequent controllers, i.e. the one in CQBattle,
				Close();				// should close the dialog and continue on from there.
			}
			else
			{
				// Reached when the shuttle holds fewer than the minimum troops; the message
				// receives that minimum as its quantity.
				BasicDialog.Show(Lang.Tran("troop-empty-shuttle", new Dictionary<string, string>() { { "quantity", minimumTroops.ToString() } }));
			}
		}
	}

	/// <summary>
	/// Opens the troop picker for the tapped slot, passing the slot's current troop and the troops
	/// in every other filled slot. A chosen troop that is still returning opens the skip dialog
	/// instead of being placed, and choosing null clears the slot. Ignored on the locked screen.
	/// </summary>
	void Handle3DTroopTap(ShuttleTroopSlot troopSlot)
	{
		if (onLockedScreen)
		{
			return;
		}
		List<TroopTemplate> otherTroops = new List<TroopTemplate>();
		TroopTemplate troop = troopSlot.TroopTemplate;
		int troopCount = shuttleWidget.TroopSlots.Count;
		for (int i = 0; i < troopCount; i++)
		{
			ShuttleTroopSlot selectedSlot = shuttleWidget.TroopSlots[i];
			if (selectedSlot != troopSlot && selectedSlot.HasTroop())
			{
				otherTroops.Add(selectedSlot.TroopTemplate);
			}
		}

		TroopSelectorDialog.ShowForBattleTroopSelector(delegate(TroopTemplate chosenTroop)
		{
			if (chosenTroop == null || TroopReturnTimeUtil.CanTroopBeUsed(chosenTroop.troopUpgradePath))
			{
				troopSlot.SetTroop(chosenTroop, true);
				if (currentSquadPowerValue != null)
				{
					currentSquadPowerValue.SetValue(CalculateCurrentSquadPower(), true);
				}
			}
			else
			{
				SkipTroopReturnTimeDialog.Show(chosenTroop);
			}
		},
		troop, otherTroops);
	}

	#endregion

	#region Showing
	/// <summary>
	/// Loads the dialog prefab through config, adds it to the root UI and sets the fields read by
	/// DoSetup and the confirm path. Every parameter is optional: a null troop list or shuttle
	/// falls back to the profile, a null cost shows the confirm text, and zero power hides the
	/// recommendation.
	/// </summary>
	public static BattleSetupTroopSelector Show(
			List<TroopTemplate> troopsAvailable = null,
			TroopShuttle overrideShuttle = null,
			Resource costToBattle = null,
			int recommendedPower = 0,
			comms.WolfServiceCommand command = null
		)
	{
		GameObject prefab = ResourceLoader.Instance.LoadWithFallback(delegate(GameConfig config) {
			return config.uiConfig.troopSelectDialog;
		}) as GameObject;

		var dialog = RootUI.AddDialogPrefab<BattleSetupTroopSelector>(prefab);
		dialog.troopsAvailable = troopsAvailable;
		dialog.shuttleOverride = overrideShuttle;
		dialog.SetCostToBattle(costToBattle);
		dialog.desiredPower = recommendedPower;
		dialog.command = command;
		return dialog;
	}

	/// <summary>
	/// Set right after ConfirmSelection, so later controllers can tell a confirm from a plain
	/// close.
	/// </summary>
	public bool Confirmed { get; private set; }
	/// <summary>
	/// Read only by ConfirmSelectionIfLegal, for the war-node attack case.
	/// </summary>
	public comms.WolfServiceCommand command { private get; set; }

	protected override string GetTrackingAppFunnelPage()
	{
		return "canvas_browse_troop";
	}

	#endregion

	protected override void Update()
	{
		base.Update();
		UpdatePayToSkipButton();
	}

	/// <summary>
	/// Runs every frame. It recomputes the total skip cost but touches the widgets only when the
	/// total differs from lastCost; the skip container shows when the total is above zero and the
	/// other container otherwise.
	/// </summary>
	void UpdatePayToSkipButton()
	{
		int totalCost = 0;

		foreach (ShuttleTroopSlot troopSlot in shuttleWidget.TroopSlots)
		{
			if (troopSlot.HasTroop())
			{
				TroopTemplate troop = troopSlot.TroopTemplate;

				if (troop != null)
				{
					if (!TroopReturnTimeUtil.CanTroopBeUsed(troop.troopUpgradePath))
					{
						TimeSpan timeLeft = TroopReturnTimeUtil.TimeRemainingForTroop(troop.troopUpgradePath);
						totalCost += TimeCost.GetCostForReturnTime(timeLeft);
					}
				}
			}
		}

		if (totalCost != lastCost)
		{
			if (payToSkipButton != null)
			{
				if (totalCost != 0)
				{
					payToSkipButton.gameObject.SetActive(true);
				}
				else
				{
					payToSkipButton.gameObject.SetActive(false);
				}

				if (payToSkipCost != null)
				{
					Resource cost = new Resource();
					cost.amount = totalCost;
					cost.type = ResourceType.Coin;
					payToSkipCost.SetCost(cost);
				}
			}

			GameObjectUtils.SetActiveIfExists(containerWithSkip, totalCost > 0);
			GameObjectUtils.SetActiveIfExists(containerWithoutSkip, totalCost <= 0);
		}

		lastCost = totalCost;
	}

	/// <summary>
	/// A null cost hides both cost widgets and puts confirmKey on the button; a cost uses
	/// battleKey.
	/// </summary>
	public void SetCostToBattle(Resource battleCost)
	{
		if (costToBattle != null)
		{
			costToBattle.SetCost(battleCost);

			if(battleCost == null)
			{
				costToBattle.Hide();
			}
		}

		if (costToBattle2 != null)
		{
			costToBattle2.SetCost(battleCost);

			if(battleCost == null)
			{
				costToBattle2.Hide();
			}
		}

		if (buttonLabel != null)
		{
			buttonLabel.SetText(Lang.Tran(battleCost == null ? confirmKey : battleKey));
		}
	}

	#region SQUADS - should be broken into own controller

	void ClearShuttleClicked()
	{
		foreach (ShuttleTroopSlot troopSlot in shuttleWidget.TroopSlots)
		{
			troopSlot.SetTroop(null, true);
		}

		if (currentSquadPowerValue != null)
		{
			currentSquadPowerValue.SetValue(CalculateCurrentSquadPower(), true);
		}
	}

	/// <summary>
	/// Fills slots in order from the battle-available troops, sorted by base power strongest first,
	/// removing each troop as it is used. Slots beyond the list are cleared. For example, 4 slots
	/// and 2 troops give the two strongest, then two empty slots.
	/// </summary>
	void FillWithBestClicked()
	{
		if (Session.HasProfile && Session.Instance.Profile.Troops != null)
		{
			var troopList = Session.Instance.Profile.Troops.GetTroopsAvailableForBattle();
	
			if (troopList != null)
			{
				troopList.Sort((TroopTemplate a, TroopTemplate b) =>
				{	
			        return TroopUtils.GetTroopPower(b) - TroopUtils.GetTroopPower(a);
				});
			}

			foreach (ShuttleTroopSlot troopSlot in shuttleWidget.TroopSlots)
			{
				if (troopList == null || troopList.Count == 0)
				{
					troopSlot.SetTroop(null, true);
				}
				else
				{
					troopSlot.SetTroop(troopList[0], true);
					troopList.RemoveAt(0);
				}
			}
		}

		if (currentSquadPowerValue != null)
		{
			currentSquadPowerValue.SetValue(CalculateCurrentSquadPower(), true);
		}
	}

	/// <summary>
	/// Saves only the filled slots, so gaps close up: slots holding A, empty, B are saved as [A,
	/// B].
	/// </summary>
	void SaveSquadToIndex(int index)
	{
		List<TroopTemplate> troops = new List<TroopTemplate>();
		foreach (ShuttleTroopSlot troopSlot in shuttleWidget.TroopSlots)
		{
			TroopTemplate troopTemplate = troopSlot.TroopTemplate;
			if (troopTemplate != null)
			{
				troops.Add(troopTemplate);
			}
		}

		Session.Instance.Profile.Squads.SaveSquadToIndex(index, troops);
	}

	/// <summary>
	/// Saves the current slots, then steps the index. Past either end it enters the locked screen
	/// when the slot template allows more squads than are owned; otherwise it wraps. Leaving the
	/// locked screen goes to index 0 going forward or to the last index going back, without saving.
	/// For example, with 3 squads and a locked slot, next from index 2 goes to the locked screen,
	/// and next again goes to 0.
	/// </summary>
	void IterateSquad(bool next)
	{
		int totalCount = Session.Instance.Profile.Squads.GetSquadCount();
		int currentSquadIndex = Session.Instance.Profile.Squads.GetActiveSquadIndex();

		var slotTemplate = Session.Instance.Profile.Squads.GetSquadSlotTemplate();
		bool hasLockedSlot = slotTemplate != null && slotTemplate.squadSlots > totalCount;

		if (!onLockedScreen)
		{
			SaveSquadToIndex(currentSquadIndex);

			if (next)
			{
				currentSquadIndex++;
				if (currentSquadIndex >= totalCount)
				{
					if (hasLockedSlot)
					{
						onLockedScreen = true;
					}
					else
					{
						currentSquadIndex = 0;
					}
				}
			}
			else
			{
				currentSquadIndex--;
				if (currentSquadIndex < 0)
				{
					if (hasLockedSlot)
					{
						onLockedScreen = true;
					}
					else
					{
						currentSquadIndex = totalCount - 1;
					}
				}
			}
		}
		else
		{
			onLockedScreen = false;
			if (next)
			{
				currentSquadIndex = 0;
			}
			else
			{
				currentSquadIndex = totalCount - 1;
			}
		}

		if (!onLockedScreen)
		{
			PopulateFromSquadIndex(currentSquadIndex);
		}
		else
		{
			PopulateSquadLockedScreen();
		}
	}

	public void NextSquadClicked()
	{
		IterateSquad(true);
	}

	public void PreviousSquadClicked()
	{
		IterateSquad(false);
	}

	/// <summary>
	/// Empties every slot. Because onLockedScreen is already set, the pager shows the
	/// unlock-progress text and the -1 index is not displayed.
	/// </summary>
	void PopulateSquadLockedScreen()
	{
		foreach (ShuttleTroopSlot troopSlot in shuttleWidget.TroopSlots)
		{
			troopSlot.Empty();
		}
		PopulateSquadDetails(-1);	// display locked squad screen
	}

	/// <summary>
	/// Clears each slot, then gives it the list's first troop and removes that troop from the list,
	/// so slots beyond the list's length stay empty.
	/// </summary>
	void PopulateFromSquadIndex(int index)
	{
		List<TroopTemplate> troops = Session.Instance.Profile.Squads.GetSquadForIndex(index);

		foreach (ShuttleTroopSlot troopSlot in shuttleWidget.TroopSlots)
		{
			troopSlot.SetTroop(null, true);
			if (troops != null && troops.Count > 0)
			{
				troopSlot.SetTroop(troops[0], true);
				troops.RemoveAt(0);
			}
		}

		PopulateSquadDetails(index);
	}

	/// <summary>
	/// The footer and unlock panel swap with onLockedScreen. The pager shows only when there is
	/// more than one squad and reads index+1 over the total; for example, index 0 of 3 shows 1/3.
	/// </summary>
	void PopulateSquadDetails(int index)
	{
		GameObjectUtils.SetActiveIfExists(Footer, !onLockedScreen);
		GameObjectUtils.SetActiveIfExists(SquadUnlockPanel, onLockedScreen);
		bool squadSelectVisible = false;
		if (Session.HasProfile)
		{
			squadSelectVisible = Session.Instance.Profile.Squads.GetSquadCount() > 1;
		}
		GameObjectUtils.SetActiveIfExists(squadSelect, squadSelectVisible);
		if (squadSelectVisible && squadNumberLabel != null)
		{
			if (!onLockedScreen)
			{
				squadNumberLabel.text = Lang.Tran("squad-number", new Dictionary<string, string>() { { "current", (index + 1).ToString() }, { "total", Session.Instance.Profile.Squads.GetSquadCount().ToString() } }, "Squad [current]/[total]");
			}
			else
			{
				squadNumberLabel.text = Lang.Tran("squad-unlock-next-progress", "New Squad Slot Progress");
			}
		}

		if (currentSquadPowerValue != null)
		{
			currentSquadPowerValue.SetValue(CalculateCurrentSquadPower(), true);
		}
	}

	/// <summary>
	/// Shows the unavailable state when the active combiner is unlocked but not ready. Otherwise,
	/// if it is activated with an end time after DateTime.MinValue, it starts the countdown and
	/// re-runs this method when the countdown finishes. The inactive state follows CanBeActivated
	/// on its own, so it can show alongside another state.
	/// </summary>
	void SetUpCombiners()
	{
		bool shouldShowCombinerOn = false;
		bool shouldShowCombinerOff = false;
		bool shouldShowCombinerUnavailable = false;
		if (Session.HasProfile)
		{
			UserProfile profile = Session.Instance.Profile;
			IPlayerCombiners playerCombiners = profile.Combiners;
			if (playerCombiners != null)
			{
				shouldShowCombinerOff = playerCombiners.CanBeActivated;
			
				var activeComb = playerCombiners.ActiveCombiner;
				shouldShowCombinerUnavailable =
					activeComb != null && activeComb.Unlocked() && !activeComb.ReadyToUse();
				if (!shouldShowCombinerUnavailable)
				{
					if (playerCombiners.Activated)
					{
						var combName = EntityTemplateCommonUtils.GetName(activeComb.LevelTemplate);
						combinerActive.AddReplacement("combiner", Lang.Tran(combName, combName).ToUpper());
						DateTime combActiveTime = playerCombiners.ActivatedUntil;
						if (combActiveTime > DateTime.MinValue && combinerActive != null)
						{
							combinerActive.SetTargetTime(combActiveTime);
							combinerActive.OnFinished += SetUpCombiners;
							combinerActive.enabled = true;
							shouldShowCombinerOn = true;
						}
					}
				}
			}
		}

		GameObjectUtils.SetActiveIfExists(combinerActive, shouldShowCombinerOn);
		GameObjectUtils.SetActiveIfExists(combinerInactive, shouldShowCombinerOff);
		GameObjectUtils.SetActiveIfExists(combinerUnavailable, shouldShowCombinerUnavailable);
	}

	#endregion

	#region TUTORIAL
	/// <summary>
	/// Tutorial hook: an out-of-range index is ignored, and a valid index acts as a tap on that
	/// slot.
	/// </summary>
	public void SelectTroopAtIndex(int index)
	{
		if (index >= 0 && index < shuttleWidget.TroopSlots.Count)
		{
			var shuttleSlot = shuttleWidget.TroopSlots[index];
			Handle3DTroopTap(shuttleSlot);
		}
	}
	#endregion
}
