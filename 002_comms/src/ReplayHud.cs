using UnityEngine;

/// <summary>
/// The HUD over a replayed battle: the battle's time and loot as it was fought, the camera as it
/// was recorded, and a button that leaves the replay for home (or the results of a battle replayed
/// straight after it).
/// </summary>
public class ReplayHud : BaseBattleHud
{
	protected const string PrefabId = "UI/ReplayHud";

	[SerializeField] private UILabel titleLabel;

	public static ReplayHud Show()
	{
		return Show<ReplayHud>(PrefabId);
	}

	protected static T Show<T>(string prefabId) where T : ReplayHud
	{
		GameObject prefab = ResourceLoader.Instance.Load<GameObject>(prefabId);
		return prefab == null ? null : RootUI.AddPrefab<T>(prefab);
	}

	protected override void Start()
	{
		base.Start();
		World.InputProcessor.TrackCamera = true;
		ReplayWorldSetup setup = World.Setup as ReplayWorldSetup;
		PopulateUtil.Activate(titleLabel, setup == null ? null : setup.GetLoadingString());
	}

	public override string GetExitText()
	{
		return Lang.Tran("replay-exit-title", "Leave the replay?");
	}

	public override string GetExitButtonText()
	{
		return Lang.Tran("replay-exit-button", "Leave");
	}

	/// <summary>
	/// Leaving a replay stops it and goes where its setup sends a cancelled replay, else ends its
	/// session (no retreat is recorded).
	/// </summary>
	public override void RetreatBattle()
	{
		LeaveReplay();
	}

	public void LeaveReplay()
	{
		ReplayWorldSetup setup = World == null ? null : World.Setup as ReplayWorldSetup;
		if (setup != null && setup.CancelledReplayOverride != null)
		{
			World.Paused = true;
			setup.CancelledReplayOverride();
		}
		else if (World != null && World.WorldSession != null)
		{
			World.WorldSession.OnEndOfSession();
		}
	}
}
