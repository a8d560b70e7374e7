/// <summary>
/// None means no music is playing.
/// </summary>
public enum AUDIO_MUSIC_TYPE
{
	None,
	Deck,
	Ingame,
	Map
}
