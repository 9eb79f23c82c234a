/*
 * Shows an event battle result as two swipeable panels, points earned and then the totaliser, both
 * inside one drag panel. Show fills in the battle result and creates the dialog with the world.
 * Start pauses the world, plays result audio, wires drag and press listeners on both panels and
 * arms a timer that moves from points to totaliser. Navigation goes through ScreenList, indexed by
 * screenPos; its actions spring the panel into place and set state, whose setter updates the
 * arrows and sets up each panel on first display.
 */
using com.torvinex.wolf.push;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using com.torvinex.wolf.model;
using System;
using com.torvinex.wolf.config;

public class PostEventBattleScreen : BaseDialog
{
	[SerializeField] ShareReplayHandler ReplayHandler;
	[SerializeField] private GameObject eventHolder;
	[SerializeField] private PostBattleEventPoints eventPoints;
	[SerializeField] private PostBattleEventTotaliser eventTotaliser;
	[SerializeField] private GameObject ReadyTimeLabelPrefab;
	[SerializeField] private UIPanel dragPanel;
	[SerializeField] private GameObject LeftButton;
	[SerializeField] private GameObject RightButton;
	[SerializeField] private GameObject StopDragHolder;
	/// <summary>
	/// Seconds before AutoNextScreen moves from the points panel to the totaliser.
	/// </summary>
	[SerializeField] private float delayBeforeScreenChange = 2f;
	[SerializeField] private float pointsScreenXpos = 506f;
	[SerializeField] private float totaliserScreenXpos = -809f;
	[SerializeField] private float autoSwipeStrength = 10f;
	
	/// <summary>
	/// The order matches screenPos: index 0 shows the points panel and index 1 the totaliser.
	/// </summary>
	private List<System.Action> ScreenList = new List<System.Action>();
	private TileWorld World;
	private enum PostEventBattleState
	{
		PointsEarned,
		Totaliser
	}
	private BattleDirector director;
	private PVPWorldSetup pvpSetUp;

	private UIEventListener pointsListener;
	private UIEventListener totaliserListener;

	private bool eventPointsDisplayed;
	private bool totaliserDisplayed;
	private float dragStartXpos;
	
	private int screenPos;
	private bool dragging;
	private bool _changeState;

	private IEnumerator autoChangeScreen;

	/// <summary>
	/// Gates the arrow buttons. It is cleared when a button starts a move and set again when the
	/// spring finishes or a second after a tap. StopDragHolder is active whenever it is false.
	/// </summary>
	private bool changeState 
	{
		get { return _changeState;}
		set 
		{ 
			_changeState = value;
			GameObjectUtils.SetActiveIfExists(StopDragHolder, !_changeState);
		}
	}

	private PostEventBattleState _state;

	private PostEventBattleState state {
		get{ return _state;}
		// Every assignment runs SetState, including repeats of the same state.
		set{ _state = value; SetState(); }
	}

	protected override void Start()
	{
		base.Start();
		
		// Show assigns World right after the dialog is added. When it is null, everything here is
		// skipped, including navigation setup.
		if (World != null)
		{
			World.Paused = true;

			if (WorldView.Current)
			{
				WorldView.Current.RevertTickRate();
			}

			director = World.FindComponent<BattleDirector>();
			if (director != null)
			{
				if(director.Setup != null)
				{
					pvpSetUp = director.Setup as PVPWorldSetup;
				}
				// Ally wins count for the sting and the voice, while the push prompt and the
				// session record use UserWon only.
				Sound.PostEvent(director.DidUserOrAllyWin() ? "battle_won_sting" : "battle_lost_sting", null, false);

				if (director.UserWon)
				{
					PushNotificationUtils.MaybeFirstTimeAskForPushNotification();
				}

				if (Session.HasProfile && Session.Instance.Profile.Records != null)
				{
					Session.Instance.Profile.Records.LastBattleWonInCurrentSession = director.UserWon;
				}
			}

			// Battle result voice
			if (Session.Exists && Session.Instance.Profile != null)
			{
				StartCoroutine(ResultVoice());
			}
			
			TryShowRateGamePrompt();
			
			state = PostEventBattleState.PointsEarned;

			pointsListener = UIEventListener.Get(eventPoints.gameObject);
			pointsListener.onDragStart = OnDragStart;
			pointsListener.onDragOut = OnDragEnd;
			pointsListener.onDragEnd = OnDragEnd;
			pointsListener.onPress = OnPress;

			totaliserListener = UIEventListener.Get(eventTotaliser.gameObject);
			totaliserListener.onDragStart = OnDragStart;
			totaliserListener.onDragOut = OnDragEnd;
			totaliserListener.onDragEnd = OnDragEnd;
			totaliserListener.onPress = OnPress;

			ScreenList.Add(DisplayPointsEarned);
			ScreenList.Add(DisplayTotaliser);

			changeState = true;
			dragging = false;
			autoChangeScreen = AutoNextScreen();
			StartCoroutine(autoChangeScreen);
		}

		if(ReplayHandler != null)
		{
			ReplayHandler.SetUpReplayButton(World);
		}
	}

	private IEnumerator AutoNextScreen()
	{
		yield return new WaitForSeconds(delayBeforeScreenChange);
		// The this check stops a destroyed dialog from acting. The move is also dropped while
		// dragging, while a move is in progress or once the totaliser is showing.
		if (this && changeState && !dragging && state == PostEventBattleState.PointsEarned)
		{
			NextScreenButton();
		}
	}

	private IEnumerator ResultVoice()
	{
		if (director != null)
		{
			if (director.DidUserOrAllyWin())
			{
				// Wait for the 'Victory!' sting to play before we start playing the voice-over
				yield return new WaitForSeconds(5f);
			}
			
			// The retreat line is used only when the player neither won nor lost without
			// retreating.
			string sfxEvent = "battle_retreat";
			if (director.DidUserOrAllyWin()) { sfxEvent = "battle_victory"; }
			else if (!director.UserRetreated) { sfxEvent = "battle_lost"; }
			FactionUtils.PostSoundEvent(sfxEvent, true);
		}
	}

	public void HomeClicked()
	{
		PostBattleManager.ShowPostBattleXpSequenceOrGoHome(World);
		Close();
	}

	void OnDragStart(GameObject go)
	{
		// A drag cancels the pending auto-advance and hides both arrows. The panel's x at this
		// moment is compared at drag end.
		StopCoroutine(autoChangeScreen);
		GameObjectUtils.SetActiveIfExists(LeftButton, false);
		GameObjectUtils.SetActiveIfExists(RightButton, false);
		dragging = true;
		dragStartXpos = go.transform.position.x;
	}

	void OnDragEnd(GameObject go)
	{
		if (this.dragPanel != null)
		{
			// Moving left advances; anything else, including no movement, goes back. These calls
			// bypass the changeState gate.
			if (dragStartXpos > go.transform.position.x)
			{
				NextScreen();
			}
			else
			{
				PreviousScreen();
			}
		}
		dragging = false;
	}

	void OnPress(GameObject go, bool press)
	{
		// A release without a drag is handled as a drag end against the last recorded start x,
		// which is 0 before any drag. The gate reopens a second later.
		if (!press && !dragging)
		{
			StartCoroutine(AllowDrag());
			OnDragEnd(go);
		}
	}
	
	private IEnumerator AllowDrag()
	{
		yield return new WaitForSeconds(1f);
		changeState = true;
	}

	public void NextScreenButton()
	{
		if (changeState)
		{
			changeState = false;
			NextScreen();
		}
	}


	void NextScreen()
	{
		// Navigation is clamped at the ends. With two screens and screenPos 1, the last action
		// reruns and springs the totaliser back into place.
		if (screenPos+1 < ScreenList.Count)
		{
			screenPos++;
			ScreenList[screenPos]();
		}
		else
		{
			ScreenList[ScreenList.Count-1]();
		}
	}

	public void PreviousScreenButton()
	{
		if (changeState)
		{
			changeState = false;
			PreviousScreen();
		}
	}

	void PreviousScreen()
	{
		if (screenPos-1 >= 0)
		{
			screenPos--;
			ScreenList[screenPos]();
		}
		else
		{
			// At the first screen this reruns DisplayPointsEarned, which re-arms the auto-advance.
			ScreenList[0]();
		}
	}

	public void DisplayPointsEarned()
	{
		// Every return to the points panel restarts the timer, so it advances again after
		// delayBeforeScreenChange unless a drag intervenes.
		autoChangeScreen = AutoNextScreen();
		StartCoroutine(autoChangeScreen);

		SpringPanel.Begin(dragPanel.gameObject, new Vector3(pointsScreenXpos,0,0), autoSwipeStrength).onFinished = () => 
		{
			changeState = true;
		};

		state = PostEventBattleState.PointsEarned;
	}

	public void DisplayTotaliser()
	{
		SpringPanel.Begin(dragPanel.gameObject, new Vector3(totaliserScreenXpos, 0, 0), autoSwipeStrength).onFinished = () => 
		{
			changeState = true;
		};

		state = PostEventBattleState.Totaliser;
	}

	void SetState()
	{
		if(eventTotaliser != null && eventPoints != null)
		{
			if (director != null && director.UserWon == false)
			{
				GameObjectUtils.SetActiveIfExists(LeftButton, false);
				GameObjectUtils.SetActiveIfExists(RightButton, false);
			}

			if (state == PostEventBattleState.PointsEarned)
			{
				GameObjectUtils.SetActiveIfExists(LeftButton, false);
				GameObjectUtils.SetActiveIfExists(RightButton, true);

				// Each panel is set up only on its first display; later visits only move the panel
				// and swap arrows.
				if (!eventPointsDisplayed)
				{
					eventPointsDisplayed = true;
					eventPoints.gameObject.SetActive(true);
					eventPoints.SetUpWon(director);
				}
			}
			else if (state == PostEventBattleState.Totaliser)
			{
				GameObjectUtils.SetActiveIfExists(RightButton, false);
				GameObjectUtils.SetActiveIfExists(LeftButton, true);

				if (!totaliserDisplayed)
				{
					totaliserDisplayed = true;
					eventTotaliser.gameObject.SetActive(true);
					eventTotaliser.SetUpWon(director, pvpSetUp);
				}
			}
		}
	}

	private void TryShowRateGamePrompt()
	{
		RateGameDialog.ConsiderShowing(director);
	}

	public override void CloseFromEscKey()
	{
		// Don't allow closing battle win screen with ESC
	}

	public static void Show(TileWorld world)
	{
		world.Setup.PopulateToBattleResult(world);
		
		GameObject prefab = ResourceLoader.Instance.LoadWithFallback(c => c.uiConfig.postEventBattle) as GameObject;

		PostEventBattleScreen dialog = RootUI.AddDialogPrefab<PostEventBattleScreen>(prefab);

		dialog.World = world;
	}
}
