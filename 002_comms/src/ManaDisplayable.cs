///<summary>Defines something with mana that can specify it's mana and maximum mana</summary>
public interface ManaDisplayable
{
	/// <summary>
	/// Mana is meant to stay between zero and MaxMana so a display can show it as a fraction.
	/// </summary>
	int Mana{get;}
	int MaxMana{get;}

	/// <summary>
	/// Carries no values, so listeners read Mana and MaxMana again when it fires.
	/// </summary>
	event System.Action ManaChanged;
}
