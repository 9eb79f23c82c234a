using System;

/// <summary>
/// The mana a building gives the attacker when it falls, shown over the building.
/// </summary>
public class ManaStorage : EntityComponent, ManaDisplayable
{
	public ManaStorage(int mana)
	{
		MaxMana = mana;
	}

	public event Action ManaChanged;

	public int MaxMana { get; private set; }

	public int Mana
	{
		get { return Entity != null && Status.Alive ? MaxMana : 0; }
	}

	public override void SetParent(TileEntity parent)
	{
		base.SetParent(parent);
		Status.ManaDisplay = this;
		Status.Killed += s =>
		{
			if (ManaChanged != null)
			{
				ManaChanged();
			}
		};
	}
}
