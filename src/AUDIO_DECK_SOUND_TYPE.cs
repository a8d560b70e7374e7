/// <summary>
/// Sound effects of the deck builder, one for each button or deck action.
/// </summary>
public enum AUDIO_DECK_SOUND_TYPE
{
	DefaultButton,
	SaveDeck,
	Cancel,
	Ok,
	NewDeck,
	DeleteDeck,
	DeckFull,
	AddCard,
	RemoveCard
}
