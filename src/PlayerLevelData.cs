using UnityEngine;

/// <summary>
/// A player's level: starting health, the mana cap and how much the refill value grows each
/// turn, and the options of the deck built for that player.
/// </summary>
public class PlayerLevelData : ScriptableObject
{
	public int StartHealth;
	public int ManaMaximum;
	public int ManaStep;

	public DeckOptions CompleteDeckOptions = new DeckOptions();
}
