/*
 * Runs the post-battle troop experience sequence. Show loads the background scene and the dialog
 * prefab and hands the dialog the battle world; Start then runs DoSetup behind a UI transition.
 * DoSetup pauses the world, builds the battle result and, when troops earned experience, queues
 * them and hands the first to ShowTroopXP. Each time TroopXP raises OnFinishedUpdate, ProcessQueue
 * shows the next troop after a delay, and an empty queue schedules the end. Update turns taps into
 * skips and, once finished is set, calls StartEnd exactly once, which may show a war result screen
 * before FinishEnd closes the dialog.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using com.torvinex.wolf.model;
using com.torvinex.wolf.config;
using comms;

public class PostBattleXPDialog : BaseDialog
{
	/// <summary>
	/// Show assigns this right after the dialog is added. DoSetup reads it only after yielding at
	/// least one frame, and a null world skips all troop setup.
	/// </summary>
	public TileWorld world;
	[SerializeField] private PostBattleTroopXPGain TroopXP;
	[SerializeField] private UILabel XPRecieved;
	[SerializeField] private GameObject Footer;

	public System.Action OnConfirm;
	
	/// <summary>
	/// SetupTroops creates this from the earned entries. It stays null when nothing was earned, and
	/// DoSetup then marks the sequence finished.
	/// </summary>
	private Queue<TroopExperienceEarnedTO> XPQueue;
	private BattleResultTO battleResult;
	private bool finishedSetup;
	private Troop3DContainer trackedTroopContainer;

	public bool Confirmed {
		get;
		private set;
	}

	protected override void Start()
	{
		base.Start();
		Setup();
		Sound.SwitchMusic(Sound.Music.TroopSelect);
	}

	private void Setup()
	{
		StartCoroutine(DoSetup());
	}

	private IEnumerator DoSetup()
	{
		// Subscribed before any troop is shown, so each finished bar chains to the next troop.
		// ClearQueue removes this handler before the dialog closes.
		TroopXP.OnFinishedUpdate += ProcessQueue;

		// The lock is held until assets are unloaded, so the screen stays covered while the battle
		// view is torn down.
		Transition.Lock transition = Transition.Show(TransitionType.UiScene);
		
		yield return null;
		
		while (Transition.State == TranstionState.FadingIn)
		{
			yield return null;
		}

		int xp = 0;

		if (world != null)
		{
			world.Paused = true;

			if (WorldView.Current)
			{
				WorldView.Current.RevertTickRate();
			}

			BattleDirector director = world.FindComponent<BattleDirector>();
			
			battleResult = director.Setup.PopulateToBattleResult(director.World);

			TroopExperienceEarnedTO[] xpEarned = battleResult.troopsExperienceEarned;

			// With no earned entries SetupTroops never runs, so finished is set once setup completes.
			if (xpEarned.Length > 0)
			{
				// Only the first entry feeds the headline label. With entries earning 40 and 25,
				// the label shows 40.
				xp = xpEarned[0].xpEarned;

				SetupTroops(xpEarned, director.UserWon);
			}
		}

		GameObjectUtils.SetActiveIfExists(Footer, false);
		// The label is hidden when xp stays 0, which happens with a null world or an empty result.
		GameObjectUtils.SetActiveIfExists(XPRecieved, xp > 0);

		if (XPRecieved != null)
		{
			Dictionary<string, string> replacements = new Dictionary<string, string>();
			replacements["xp"] = xp.ToString();
			
			XPRecieved.text = Lang.Tran("xp-recieved", replacements, "+[xp] Experience Recieved");
		}
		
		yield return StartCoroutine(UnloadUnusedAssets());

		transition.Release();
		
		if (XPQueue == null)
		{
			finished = true;
		}

		// Until this is set, Update ignores taps and never ends the sequence, so skips and
		// StartEnd cannot run while the transition is up.
		finishedSetup = true;
    }
	
	private IEnumerator UnloadUnusedAssets()
	{
		if (WorldView.Current)
		{
			WorldView.Current.DestroyBackground();
			WorldView.Current.Clear();
		}

		// The background is destroyed and the view cleared before the unload starts. GC.Collect
		// runs only after the unload operation reports done.
		AsyncOperation operation = Resources.UnloadUnusedAssets();
		while(!operation.isDone)
			yield return null;
		System.GC.Collect();
	}


	public void OnDestroy()
	{
	}

	void ConfirmSelection()
	{
	}

	public void ConfirmSelectionIfLegal()
	{
		// This does nothing until DoSetup has completed. When allowed, it detaches the TroopXP
		// handler before closing.
		if (finishedSetup)
		{
			ClearQueue();
			Close();
		}
	}

	public static void Show(TileWorld world)
	{
		// The dialog is created only in the load callback, after the background view has been
		// ensured, and SetupTroops later asks that view for troop containers.
		ResourceLoader.Instance.LoadAsyncWithTransition(
			c => c.uiConfig.postBattleTroopView,
			backgroundPrefab =>
			{
				// Background
				DialogBackgroundSceneView<TroopSelectView>.Ensure(backgroundPrefab as GameObject, true);

				GameObject dialogPrefab = ResourceLoader.Instance.LoadWithFallback(c => c.uiConfig.postBattleXPDialog) as GameObject;

				PostBattleXPDialog dialog = RootUI.AddDialogPrefab<PostBattleXPDialog>(dialogPrefab);
				
				dialog.world = world;
			});
	}

	public override void CloseFromEscKey()
	{
	}

	/// <summary>
	/// Handles OnFinishedUpdate: each finished troop advances the queue using the configured
	/// between-troops delay.
	/// </summary>
	void ProcessQueue(PostBattleTroopXPGain item)
	{
		ProcessQueue(GameFeatures.Instance.PostBattle_DelayBetweenTroops);
	}

	void ProcessQueue(float delay)
	{
		if (XPQueue != null && XPQueue.Count > 0)
		{
			TroopExperienceEarnedTO troop = XPQueue.Dequeue();

			StartCoroutine(ShowTroopXP(trackedTroopContainer, troop, delay));
		}
		else
		{
			GameObjectUtils.SetActiveIfExists(Footer, false);
			StartCoroutine(WaitAndClose());
		}
    }

	IEnumerator WaitLogic(Troop3DContainer container, float delay)
	{
		float t = 0;
		// The wait counts unscaled time, so it proceeds regardless of Time.timeScale. For example,
		// a 1.5 second delay at about 60 frames per second takes roughly 90 frames.
		while (t < delay)
		{
			t += Time.unscaledDeltaTime;
			yield return null;
		}
	}

	IEnumerator WaitAndClose()
	{
		yield return StartCoroutine(WaitLogic(trackedTroopContainer, GameFeatures.Instance.PostBattle_DelayAfterLastTroop));

		hasFinishedSequence = true;
		finished = true;
	}

	IEnumerator ShowTroopXP(Troop3DContainer container, TroopExperienceEarnedTO troop, float delay)
	{
		yield return StartCoroutine(WaitLogic(container, delay));

		// The tracked container is reused for every troop, replacing the previous model. TroopXP
		// starts from that troop's pre-battle level entry plus the earned amount.
		container.SetupTroop(Config.Shared.GetTroopById(troop.troopId), false);

		container.NumIdleAnims = 1;
		TroopXP.Troop3DContainer = container;
		TroopXP.Setup(world.BattleDirector.Setup.PreBattleTroopLevels.Find(a => a.troopId == troop.troopId), troop.xpEarned, true);
		TroopXP.StartUpdate();

		// Tap and skip state is reset for each troop, so a skip used on the previous troop does
		// not carry over.
		skippedThisTroop = false;
		tapDown = false;
		tapCount = 0;
			
		GameObjectUtils.SetActiveIfExists(Footer, CanSkip());
    }
	
	void ClearQueue()
	{
		if (XPQueue != null && XPQueue.Count > 0)
		{
			XPQueue.Dequeue();
		}
		
		TroopXP.OnFinishedUpdate -= ProcessQueue;
	}

	void SetupTroops(TroopExperienceEarnedTO[] troops, bool victory)
	{
		DialogBackgroundSceneView<TroopSelectView>.Instance.SetUp(1);

		// One troop slot is set up, and its first container is reused for the whole sequence, with
		// a no-op TapIntercept.
		trackedTroopContainer = DialogBackgroundSceneView<TroopSelectView>.Instance.GetActiveTroopContainers()[0];
		TroopTemplate troop = Config.Shared.GetTroopById(troops[0].troopId);
		trackedTroopContainer.TapIntercept = () => {};
		trackedTroopContainer.SetupTroop(troop, false);

		if (troops.Length > 0 && XPQueue == null)
		{
			XPQueue = new Queue<TroopExperienceEarnedTO>();
			foreach (TroopExperienceEarnedTO t in troops)
			{
				XPQueue.Enqueue(t);
			}
		}

		// Upgrades are deferred to the session's non-battle queue. The flag is threaded through
		// each TryUpgrade call, so once one workshop prompt is queued, later troops do not request
		// another.
		Session.Instance.Queues.QueueNonBattle(() =>
		{
			bool queuedWorkshopPrompt = false;
			foreach (TroopExperienceEarnedTO earnedInstance in troops)
			{
				if (Session.HasProfile && Session.Instance.Profile.Troops != null)
				{
					TroopLevelTO ownedTroop = Session.Instance.Profile.Troops.GetTroopLevelByTroopId(earnedInstance.troopId, true, true);
					if (ownedTroop != null)
					{
						queuedWorkshopPrompt = TryUpgrade(ownedTroop, queuedWorkshopPrompt);
					}
				}
			}
		}, null, SessionCallbackQueues.NonBattlePriority.Standard);
		
		finished = troops.Length == 0;

		// The first troop waits the before-first-troop delay; later troops are chained through
		// OnFinishedUpdate.
		ProcessQueue(GameFeatures.Instance.PostBattle_DelayBeforeFirstTroop);
	}

	/// <summary>
	/// Walks the level chain from the troop's current template while the owned xp covers the next
	/// level's xpRequired. For each level without a troopStage whose requirements pass, it enqueues
	/// an instant upgrade for the owned troop. The first staged level stops the walk. It may queue
	/// a workshop prompt only when no upgrade stage has started, no prompt is queued yet and the
	/// troop is not at its level cap.
	/// </summary>
	public bool TryUpgrade(TroopLevelTO ownedTroop, bool hasQueuedWorkshopPrompt)
	{
		if (ownedTroop != null)
		{
			TroopTemplate template = TroopUtils.GetTemplate(ownedTroop);

			// Example: with owned xp 500, a next level needing 300 and the one after needing 600,
			// only the first is visited before the xp test ends the loop.
			for (TroopTemplate nextLevelTroop = TroopUtils.GetNextLevel(template);
			     nextLevelTroop != null && nextLevelTroop.xpRequired <= ownedTroop.xp;
			     nextLevelTroop = TroopUtils.GetNextLevel(nextLevelTroop))
			{
				if (nextLevelTroop.troopStage == null)
				{
					BasePredicate troopPredicate = Requirements.GetTroopPredicate(nextLevelTroop, Session.Instance.Profile, true, false);
					Requirements.Eval(troopPredicate, null).Act(result =>
					{
						if (result.Success)
						{
							TroopTemplate troopTemplate = TroopUtils.GetTemplate(ownedTroop);
							if (troopTemplate != null)
							{
								UpgradeTroopInstantCommand.CreateAndEnqueue(ownedTroop, null);
							}
						}
					});
				}
				else
				{
					bool TroopIsMaxLevel = TroopUtils.IsTroopAtMaxLevelCap(TroopUtils.GetTemplate(ownedTroop));

					if (ownedTroop.upgradeStageStartTime == 0 && !hasQueuedWorkshopPrompt && !TroopIsMaxLevel)
					{
						hasQueuedWorkshopPrompt = WorkshopPrompt.ConsiderShowing(template);
					}

					break;
				}
			}
		}

		return hasQueuedWorkshopPrompt;
	}

	/// <summary>
	/// Set when the sequence is over or had nothing to show; Update turns it into a single StartEnd
	/// call.
	/// </summary>
	private bool finished;

	private bool tapDown;
	
	private int tapCount;

	private bool skippedThisTroop;

	private bool hasFinishedSequence;

	/// <summary>
	/// This latch makes StartEnd run once and stops all later Update processing, including
	/// base.Update.
	/// </summary>
	private bool hasFinished;

	protected override void Update()
	{
		if (finishedSetup && !hasFinished)
		{
			base.Update();

			// A tap counts on release: holding button 0 sets tapDown, and the first frame without
			// it increments tapCount.
			if (Input.GetMouseButton(0))
			{
				tapDown = true;
			}
			else if (tapDown)
			{
				tapDown = false;
				tapCount++;
			}

			if (tapCount > 0 && !skippedThisTroop)
			{
				// skipType is never assigned in this class, so it holds its default,
				// SkipImmediateWithCooldown. Under that type, the first tap skips the bar and
				// blocks further skips for this troop.
				switch (skipType)
				{
					case SkipType.SkipImmediateWithCooldown:
						TroopXP.SkipBar(0.25f);
						skippedThisTroop = true;
						break;
					case SkipType.SpeedUpUntilNext:
						TroopXP.SpeedUpBar();
						skippedThisTroop = true;
						break;
					case SkipType.OneTapSkipBarTwoTapSkipTroop:
						if (tapCount == 1)
						{
							TroopXP.SkipBar();
						}
						else if (tapCount == 2)
						{
							TroopXP.DoFinish();
							skippedThisTroop = true;
						}
						break;
				}
				
				GameObjectUtils.SetActiveIfExists(Footer, CanSkip());
			}
			
			if (hasFinishedSequence)
			{
				finished = true;
			}

			if (finished && !hasFinished)
			{
				hasFinished = true;

				StartEnd();
			}
		}
	}

	void StartEnd()
	{
		if (trackedTroopContainer != null)
		{
			trackedTroopContainer.SetSpeed(1);
			trackedTroopContainer.gameObject.SetActive(false);
		}

		// Stops pending troop reveals and close timers before the container is reused or the
		// dialog ends.
		StopAllCoroutines();

		if (world != null)
		{
			// result screens for battles
			BattleDirector director = world.BattleDirector;
			PVPWorldSetup pvpSetup = world.Setup as PVPWorldSetup;
			if (director != null && pvpSetup != null && !string.IsNullOrEmpty(pvpSetup.ContestNodeId))
			{
				WarContestStage myWar = Session.Instance.Contests.War;

				if (director.UserWon && Session.Instance.MyAlliance != null)
				{
					// The alliance's last progress node is the target. Beating its defender shows
					// the leader-defeated screen, and FinishEnd waits for that screen's Closed
					// event.
					WarProgressItemTO progress = myWar.GetProgressOfAlliance(Session.Instance.Profile.Alliance.Id);
					WarNodeTO node = progress.nodes[progress.nodes.Length - 1];

					if (pvpSetup.Defender.Clide == node.clide)
					{
						PostWarBattleScreen dialog = PostWarBattleScreen.ShowLeaderDefeated(world);
						dialog.Closed += FinishEnd;
						return;
					}
				}
				else
				{
					// Reached on a loss or when the player has no alliance. With no strikes left,
					// the raid-failed screen is shown first.
					int numberOfStrikesRemainingForPlayer = myWar.GetNumberOfStrikesRemainingForPlayer(Session.Instance.Profile.Clide);
					if (numberOfStrikesRemainingForPlayer <= 0)
					{
						PostWarBattleScreen dialog = PostWarBattleScreen.ShowRaidFailed(world);
						dialog.Closed += FinishEnd;
						return;
					}
				}
			}
		}

		FinishEnd();
	}

	/// <summary>
	/// The optional parameter lets this attach directly to a screen's Closed event and also be
	/// called with no argument.
	/// </summary>
	void FinishEnd(object unused = null)
	{
		TileWorld.Primary.WorldSession.OnEndOfSession();

		if (TroopXP != null)
		{
			TroopXP.gameObject.SetActive(false);
		}

		ConfirmSelectionIfLegal();
	}

	bool CanSkip()
	{ 
		// A feature missing from config counts as enabled, so skipping is allowed by default. Even
		// then, only one skip per troop is allowed.
		bool featureDefined = Config.Shared.GetClientFeatureById(ClientFeatureFlags.ClientFeatureType.CanSkipOnTroopXPScreen.ToString()) != null;
		if (!featureDefined || ClientFeatureFlags.IsFeatureEnabled(ClientFeatureFlags.ClientFeatureType.CanSkipOnTroopXPScreen))
		{
			if (!skippedThisTroop)
			{
				return true;
			}
		}
		
		return false;
	}
	
	SkipType skipType;

	private enum SkipType
	{
		SkipImmediateWithCooldown,
		SpeedUpUntilNext,
		OneTapSkipBarTwoTapSkipTroop,
	}
}
