using com.torvinex.wolf.config;
using UnityEngine;

/// Base class for created battle HUD.
public abstract class BaseBattleHud : BaseHudUi {

	/// Exit button specifically for bringing up an exit confirm message.
	public ExitBattleButton ExitButton;

	/// Label showing how long is left in the battle.
	public UILabel TimeRemaining;

	/// Object containing the controls relating to the time remaining
	public GameObject TimeRemainingPanel;

	/// Object containing controls for Honour
	public GameObject HonourPanel;

	/// Battle director created for this HUD.
	protected BattleDirector Director;
	
	/// Display for how much loot there is in total, and how much the player has
	public ResourceAmountSymbol AlloyTotalBar;
	/// Display for how much loot there is in total, and how much the player has
	public ResourceAmountSymbol GoldTotalBar;
	/// Display for how much loot will go to the player
	public ResourceAmountSymbol GoldReceivingBar;

	/// Display the amount of event points to be earned
	public EventPointsAmountSymbol EventPointsBar;
	
	/// Display for Honour
	public ResourceAmountSymbol HonorBar;

	/// Does the resources in the battle need update?
	private bool resourceChanged;

	/// Are we testing?
	protected bool TestMode;

	/// Channel hider created when the battle nears its end.
	private ChannelHider endOfBattleHider;

	/// Title text for the exit confirm message.
	public abstract string GetExitText();
	
	public abstract string GetExitButtonText(); 

	/// Actual world.
	public TileWorld World {
		get { return TileWorld.Primary; }
	}

	/// <summary>
	///   Called when the component becomes enabled and active.
	/// </summary>
	protected virtual void Start() {
		Director = World.FindComponent<BattleDirector>();
		Director.StageChanged += HandleBattleStageChanged;
		Director.StolenResources.Changed += HandleResourceChanged;

		// Raid totals are captured once at start, so later raidable-remains bars show what is left
		// against this fixed total.
		_totalRaidable[ResourceType.GOLD] = Director.Setup.FindTotalResourceGivenToRaid(ResourceType.GOLD);
		_totalRaidable[ResourceType.ALLOY] = Director.Setup.FindTotalResourceGivenToRaid(ResourceType.ALLOY);

		// Initial fill is not animated; later refreshes from Update animate.
		UpdateResource(false);

		// dialog for exit button
		if (ExitButton) {
			ExitButton.Confirmed += RetreatBattle;

			ExitButton.TitleText = GetExitText();			
			ExitButton.ConfirmText = GetExitButtonText();
			
			// The exit button is hidden rather than left unwired when exiting is not allowed, so
			// the confirm handler stays subscribed either way.
			if (!CanExit) {
				ExitButton.gameObject.SetActive(false);
			}
		}

		// This is hideous. The battle HUD needs to sort itself out.
		GameObjectUtils.SetActiveIfExists(HonourPanel, false);
		GameObjectUtils.SetActiveIfExists(EventPointsBar, false);

		// Event-point and contest battles are only detected on PVP setups; other setups keep the
		// panels as set just above.
		if (Director != null && Director.Setup != null && Director.Setup is PVPWorldSetup) {
			var worldSetup = (PVPWorldSetup)Director.Setup;
			if (worldSetup.GetEventPointsOnWin() > 0) {
				if (EventPointsBar != null) {
					EventPointsBar.gameObject.SetActive(true);
					EventPointsBar.SetAmount(worldSetup.GetEventPointsOnWin(), false);
				}
				// With event points on offer, empty gold and alloy bars may hide themselves, and a
				// refresh is queued for the next frame so that flag takes effect.
				if (GoldTotalBar != null)  GoldTotalBar.DeactivateIfZero = true;
				if (AlloyTotalBar != null) AlloyTotalBar.DeactivateIfZero = true;
				resourceChanged = true;
			}
			// A contest node hides both loot totals regardless of the event-point branch above.
			if (!string.IsNullOrEmpty(worldSetup.ContestNodeId)) {
				if (AlloyTotalBar != null) AlloyTotalBar.gameObject.SetActive(false);
				if (GoldTotalBar != null)  GoldTotalBar.gameObject.SetActive(false);
			}
		}
	} 

	/// <summary>
	///   Called every frame.
	/// </summary>
	protected virtual void Update() {
		// Resource events only set a flag, so several changes in one frame cause a single animated
		// refresh here.
		if (resourceChanged) {
			UpdateResource(true);
		}

		var showTimeRemaining = false;
		if (Director != null && TimeRemaining) {
			showTimeRemaining = Director.ShouldCareAboutTime();
			if (!showTimeRemaining) {
				TimeRemaining.gameObject.SetActive(false);
			}
			else if (Director != null) {
				TimeRemaining.gameObject.SetActive(true);
				// Seconds are floored, so 12.9 seconds left shows as 12.
				TimeRemaining.text = DateUtils.CreateFriendlyTimeSpanString(Mathf.FloorToInt(Director.TimeRemaining), string.Empty);
			}
		}

		// The panel follows the label's visibility and stays hidden when the director or label is
		// absent.
		GameObjectUtils.SetActiveIfExists(TimeRemainingPanel, showTimeRemaining);

		if (Director != null) {
			// The hider exists exactly while the finish is imminent; it is added or removed as
			// that flag changes, at most once per frame.
			if (endOfBattleHider && !Director.FinishImminent) {
				Destroy(endOfBattleHider);
			}
			else if (!endOfBattleHider && Director.FinishImminent) {
				endOfBattleHider = gameObject.AddComponent<ChannelHider>();
				endOfBattleHider.SetChannel("battlefinishimminent");
			}
		}
	} 

	/// Retreat from battle.
	public virtual void RetreatBattle() {
		Director.Retreat();
	} 

	/// Battle finished.
	protected virtual void HandleBattleStageChanged(BattleDirectorStage stage) {
		if (stage == BattleDirectorStage.Finished) {
			// World.Setup is read here before the null checks below, so a missing world or setup
			// fails at this line.
			if (World.Setup.ShowResultScreen) { // Not set in tests
				bool showingDialog = false;

				if (World != null && World.Setup != null) {
					WorldSetup setup = World.Setup;
					CampaignNode node = setup.GetCampaignNode();
					if (node != null) {
						BattleDirector director = World.FindComponent<BattleDirector>();
						if (director != null) {
							DialogScript ds = null;
							if (director.UserWon) {
								ds = node.endWinDialog;
							}
							else {
								ds = node.endLoseDialog;
							}

							if (ds != null && Session.Instance.Prompts != null) {
								// When a dialog is running, the result screen is shown by its
								// callback instead of directly.
								showingDialog = Session.Instance.Prompts.RunDialogDirect(ds, ShowPostBattleScreen);
							}
						}
					}
				}

				// Without a campaign end dialog, or if it did not start, the result screen is
				// shown at once.
				if (!showingDialog) {
					ShowPostBattleScreen();
				}
			}
			else {
				Logger.InfoCh("tileworld", "Battle finished but World.Setup.ShowResultScreen is false. Assuming trigger system will do the actual ending to go to a different screen.");
			}
		}
	} 

	/// Show the post-battle screen.
	private void ShowPostBattleScreen() {
		Sound.StopMusic();
		if (World != null && World.WorldSession != null) {
			World.WorldSession.ShowPostBattleScreen();
		}
		else {
			// With no world session, the post-battle manager is used directly.
			PostBattleManager.Show(World);
		}		
	}

	/// <summary>
	///   The stolen resources of the battle have changed.
	/// </summary>
	private void HandleResourceChanged(ResourceType arg1, int arg2, int arg3) {
		resourceChanged = true;
	}

	private void UpdateResourceBar(ResourceAmountSymbol resourceBar, ResourceType resourceType, bool animate) {
		if (resourceBar) {
			// Raidable-remains mode needs a total captured in Start; types without one fall back
			// to the profile amount plus stolen loot.
			if (GameFeatures.Instance.Battle_ShowRaidableRemains && _totalRaidable.ContainsKey(resourceType)) {
				// set the actual resource amounts and the total raidable resources and animate
				int total = _totalRaidable[resourceType];
				// Remaining loot is total minus stolen, e.g. 5000 total and 1200 stolen shows
				// 3800.
				int actual = total - Director.StolenResources.Get(resourceType);
				resourceBar.SetAmount(actual, total, animate);
			}
			else {
				
				var profile = Session.Instance.Profile;
				int amount = profile.Resources.Get(resourceType);
				if (Director != null) {
					// Stolen loot is added to the player's stock, e.g. 3000 held and 500 stolen
					// shows 3500 against the cap.
					amount += Director.StolenResources.Get(resourceType);
				}
				
				resourceBar.SetAmount(amount, profile.Resources.GetCap(resourceType), animate);
			}
		}
	}

	private System.Collections.Generic.Dictionary<ResourceType, int> _totalRaidable = new System.Collections.Generic.Dictionary<ResourceType, int>();

	protected void UpdateResource(bool animate) {
		// Cleared first so a change raised while updating still triggers another refresh next
		// frame.
		resourceChanged = false;
		
		UpdateResourceBar(GoldTotalBar, ResourceType.GOLD, animate);
		UpdateResourceBar(AlloyTotalBar, ResourceType.ALLOY, animate);

		// This bar always shows the player's gold plus stolen gold, even in raidable-remains mode.
		if (GoldReceivingBar) {
			var profile = Session.Instance.Profile;
			int amount = profile.Resources.Get(ResourceType.GOLD);
			if (Director != null) {
				amount += Director.StolenResources.Get(ResourceType.GOLD);
			}
			GoldReceivingBar.SetAmount(amount, profile.Resources.GetCap(ResourceType.GOLD), animate);
		}
	} 
} // class BaseBattleHud 
