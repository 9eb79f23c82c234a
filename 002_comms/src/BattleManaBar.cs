using UnityEngine;

/// <summary>
/// The attacker's mana in the battle HUD: a bar and a count that climb towards the real mana as
/// buildings fall and drop when techniques are paid for. When the battle is won by destroying the
/// castle, the mana goal marker is hidden.
/// </summary>
public class BattleManaBar : MonoBehaviour, IManaDisplay
{
	public UIProgressBar Bar;
	public UILabel ManaLabel;
	public GameObject CastleGoalMarker;

	/// <summary>
	/// Mana per second the shown value moves towards the real one.
	/// </summary>
	public float AnimateSpeed = 20f;

	private WorldAttackerState attackerState;
	private float displayed;
	private bool winFromCastleDestroy;

	public bool WinFromCastleDestroy
	{
		get { return winFromCastleDestroy; }
		set
		{
			winFromCastleDestroy = value;
			GameObjectUtils.SetActiveIfExists(CastleGoalMarker, !value);
		}
	}

	public void Populate(TileWorld world)
	{
		if (attackerState != null)
		{
			attackerState.ManaAdded -= HandleManaAdded;
			attackerState.ManaRemoved -= HandleManaRemoved;
		}
		attackerState = world == null ? null : world.AttackerState;
		if (attackerState == null)
		{
			return;
		}
		attackerState.ManaAdded += HandleManaAdded;
		attackerState.ManaRemoved += HandleManaRemoved;
		attackerState.ManaDisplay = this;
		displayed = attackerState.Mana;
		Refresh();
	}

	public int GetDisplayedMana()
	{
		return Mathf.RoundToInt(displayed);
	}

	public bool IsAlive()
	{
		return this != null && gameObject.activeInHierarchy;
	}

	void HandleManaAdded(int mana, TileEntity giver)
	{
		Refresh();
	}

	void HandleManaRemoved(int mana)
	{
		// Spending shows at once; only gains are animated.
		displayed = Mathf.Min(displayed, attackerState.Mana);
		Refresh();
	}

	void Update()
	{
		if (attackerState == null)
		{
			return;
		}
		if (displayed < attackerState.Mana)
		{
			displayed = Mathf.Min(attackerState.Mana, displayed + AnimateSpeed * Time.deltaTime);
			Refresh();
		}
		else if (displayed > attackerState.Mana)
		{
			displayed = attackerState.Mana;
			Refresh();
		}
	}

	void Refresh()
	{
		if (attackerState == null)
		{
			return;
		}
		if (Bar != null)
		{
			Bar.value = attackerState.MaxMana > 0 ? displayed / attackerState.MaxMana : 0f;
		}
		if (ManaLabel != null)
		{
			ManaLabel.text = GetDisplayedMana().ToString();
		}
	}

	void OnDestroy()
	{
		if (attackerState != null)
		{
			attackerState.ManaAdded -= HandleManaAdded;
			attackerState.ManaRemoved -= HandleManaRemoved;
			if (attackerState.ManaDisplay == (IManaDisplay)this)
			{
				attackerState.ManaDisplay = null;
			}
		}
	}
}
