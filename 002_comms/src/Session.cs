using System.Collections.Generic;
using System.Linq;
using comms;
using UnityEngine;

/// <summary>
/// One player's run of the game, from connecting to quitting or restarting: the profile, the
/// network, scene travel, queued callbacks, notifications and the other parts, each updated every
/// frame and disposed with the session. StartPlaying loads into the game with the loading tasks
/// (content bundles, connect and sign in, sync, home world), showing their progress and text on
/// the loading overlay.
/// </summary>
public class Session : MonoBehaviour
{
	private static Session instance;

	private readonly List<ISessionManaged> managed = new List<ISessionManaged>();

	private readonly List<LoadingTask> loadingTasks = new List<LoadingTask>();

	public static Session Instance
	{
		get { return instance; }
	}

	public static bool Exists
	{
		get { return instance; }
	}

	public static bool HasProfile
	{
		get { return Exists && instance.Profile != null; }
	}

	/// <summary>
	/// No views are made: the session only simulates (e.g. to check battles).
	/// </summary>
	public static bool IsHeadless { get; set; }

	/// <summary>
	/// Tracks the purchase in progress, for the store's records.
	/// </summary>
	public static string TransactionTrackingId { get; set; }

	public UserProfile Profile { get; set; }

	public WolfNetwork Network { get; private set; }

	public SceneTransitions Scenes { get; private set; }

	public SessionCallbackQueues Queues { get; private set; }

	public NotificationsManager Notifications { get; private set; }

	public Alliances Alliances { get; private set; }

	public ChatsManager Chat { get; private set; }

	public Reminders Reminders { get; private set; }

	public ClientContexts Context { get; private set; }

	public SpeechBubbles SpeechBubbles { get; private set; }

	public SessionPrompts Prompts { get; private set; }

	public SessionActions Actions { get; private set; }

	/// <summary>
	/// The player's quests.
	/// </summary>
	public UserQuests Quests
	{
		get { return Profile != null ? Profile.Quests : null; }
	}

	/// <summary>
	/// The player's contests (war, tournaments, elite mode).
	/// </summary>
	public UserContests Contests
	{
		get { return Profile != null ? Profile.Contests : null; }
	}

	/// <summary>
	/// Player ids of other profiles the login found for this device, until the player chooses.
	/// </summary>
	public List<string> ProfileConflicts { get; set; }

	/// <summary>
	/// Set once play has started, online or not.
	/// </summary>
	public bool Started { get; private set; }

	/// <summary>
	/// Set once sync and its setup have finished.
	/// </summary>
	public bool CommsLoginFinished { get; set; }

	public bool OnlineAndReady
	{
		get { return CommsLoginFinished && Network.IsOnline(); }
	}

	public Alliance MyAlliance
	{
		get { return Profile != null ? Profile.Alliance : null; }
	}

	/// <summary>
	/// Requirements evaluated for the player as things stand now.
	/// </summary>
	public RequirementContext RequirementContext
	{
		get { return new RequirementContext(Profile); }
	}

	/// <summary>
	/// Makes the session object (kept across scene loads) with its parts, replacing any other.
	/// </summary>
	public static Session Create()
	{
		if (instance)
		{
			instance.Destroy();
		}
		GameObject go = new GameObject("Session");
		DontDestroyOnLoad(go);
		return go.AddComponent<Session>();
	}

	private void Awake()
	{
		instance = this;
		Network = Manage(new WolfNetwork());
		Queues = Manage(new SessionCallbackQueues());
		Reminders = Manage(new Reminders());
		Context = Manage(new ClientContexts());
		Prompts = Manage(new SessionPrompts());
		Actions = Manage(new SessionActions());
		Scenes = gameObject.AddComponent<SceneTransitions>();
		Notifications = new NotificationsManager();
		Alliances = new Alliances();
		Chat = new ChatsManager();
		SpeechBubbles = new SpeechBubbles();
		ReplayAttackCommand.RegisterActions(Actions);
		ShopDialog.RegisterActions(Actions);
		WorldDisplayBridge.RegisterActions(Actions);
		WorldTriggers.RegisterActions(Actions);
	}

	private T Manage<T>(T part) where T : ISessionManaged
	{
		managed.Add(part);
		return part;
	}

	private void Update()
	{
		foreach (ISessionManaged part in managed.ToArray())
		{
			part.Update();
		}
		if (Profile != null)
		{
			Profile.Update();
		}
	}

	private void OnApplicationPause(bool paused)
	{
		if (paused)
		{
			Network.Pause();
		}
		else
		{
			Network.Resume();
		}
	}

	/// <summary>
	/// The player's profile; made from the saved one (or a new one) when there is none yet.
	/// </summary>
	public UserProfile InitUserProfile()
	{
		if (Profile == null)
		{
			Profile = new UserProfile();
			Profile.Load(true);
		}
		return Profile;
	}

	/// <summary>
	/// Loads into the game: content bundles, then connect and sign in, sync with the server and
	/// load the home world. Sync waits for the connection; the world waits for sync and the
	/// bundles. The loading overlay shows the tasks' text and their progress, weighted.
	/// </summary>
	public void StartPlaying()
	{
		Logger.InfoCh(LogChannels.Loading, "Session starting");
		Started = true;
		BundleLoadingTask bundles = gameObject.AddComponent<BundleLoadingTask>();
		bundles.SetBundleNames(Config.Shared != null ? Config.Shared.unityAssetBundles.Select(b => b.id) : Enumerable.Empty<string>());
		bundles.ComputeTaskWeight();

		ConnectTask connect = gameObject.AddComponent<ConnectTask>();

		SyncLoadingTask sync = gameObject.AddComponent<SyncLoadingTask>();
		sync.OverrideTutorialGroup = GameFeatures.Instance.Features_OverrideTutorialGroup;
		sync.Dependencies.Add(connect);

		WorldLoadingTask world = gameObject.AddComponent<WorldLoadingTask>();
		world.SyncTask = sync;
		world.Dependencies.Add(sync);
		world.Dependencies.Add(bundles);

		loadingTasks.AddRange(new LoadingTask[] { bundles, connect, sync, world });
		foreach (LoadingTask task in loadingTasks)
		{
			LoadingTask t = task;
			t.ProgressUpdated += ShowProgress;
			t.TextUpdated += () => Transition.SetText(t.Text);
		}
		foreach (LoadingTask task in loadingTasks)
		{
			task.StartLoad();
		}
	}

	private void ShowProgress()
	{
		float total = loadingTasks.Sum(t => t.TaskWeight);
		if (total <= 0f)
		{
			return;
		}
		Transition.SetProgress(loadingTasks.Sum(t => t.TaskWeight * Mathf.Clamp01(t.Progress)) / total);
	}

	/// <summary>
	/// Plays without a server: the saved (or a new) profile, straight into the home world.
	/// </summary>
	public void StartPlayingMocked()
	{
		Logger.InfoCh(LogChannels.Loading, "Session starting without a server");
		Started = true;
		InitUserProfile();
		CommsLoginFinished = true;
		Scenes.GoToHomeWorld();
	}

	/// <summary>
	/// Ends the session: its parts stop and are disposed and its object goes.
	/// </summary>
	public void Destroy()
	{
		Logger.InfoCh(LogChannels.Loading, "Session ending");
		Scenes.StopForDestroy();
		Network.StopForDestroy();
		foreach (ISessionManaged part in managed)
		{
			part.Dispose();
		}
		managed.Clear();
		if (Profile != null)
		{
			Profile.Dispose();
		}
		if (instance == this)
		{
			instance = null;
		}
		Object.Destroy(gameObject);
	}
}
