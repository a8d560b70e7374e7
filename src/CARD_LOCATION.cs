/// <summary>
/// Deck is 0, the location of a card just created. Hand and PlayHand2 bound the hand range.
/// </summary>
public enum CARD_LOCATION
{
	Deck,
	Hand,
	PlayHand2,
	Board,
	Location
}
