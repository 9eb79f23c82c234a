using UnityEngine;

/// <summary>
/// The screen before a battle: who is attacked (once the battle is known), shown at least for
/// MinimumDisplayTime unless the player taps past it. It is Finished once it is up, so the battle's
/// view loads behind it; FadeOut then takes it away.
/// </summary>
public class PreBattleScreen : MonoBehaviour
{
	private const string PrefabId = "UI/PreBattleScreen";

	private static PreBattleScreen current;

	public UILabel DefenderLabel;
	public float MinimumDisplayTime = 2f;
	public float FadeSeconds = 0.3f;

	public bool Finished { get; private set; }
	public bool Skipped { get; private set; }

	/// <summary>
	/// Shows the screen while the opponent is looked for.
	/// </summary>
	public static PreBattleScreen Show()
	{
		if (!current)
		{
			current = RootUI.AddPrefab<PreBattleScreen>(ResourceLoader.Instance.Load<GameObject>(PrefabId));
		}
		return current;
	}

	/// <summary>
	/// Shows the screen for the battle set up, with its opponent.
	/// </summary>
	public static PreBattleScreen Show(BattleWorldSetup setup)
	{
		PreBattleScreen screen = Show();
		if (screen && setup != null)
		{
			PopulateUtil.Activate(screen.DefenderLabel, setup.Defender == null ? null : setup.Defender.Name);
		}
		return screen;
	}

	void Start()
	{
		Finished = true;
	}

	void OnClick()
	{
		Skipped = true;
	}

	public void FadeOut()
	{
		UIPanel panel = GetComponent<UIPanel>();
		if (panel && FadeSeconds > 0f)
		{
			TweenAlpha fade = TweenAlpha.Begin(gameObject, FadeSeconds, 0f);
			fade.SetOnFinished(Finish);
		}
		else
		{
			Finish();
		}
	}

	private void Finish()
	{
		if (current == this)
		{
			current = null;
		}
		Destroy(gameObject);
	}
}
