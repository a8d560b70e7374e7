/*
 * Deck sound bank: a serializable dictionary maps each deck sound enum value to a clip.
 */
using UnityEngine;

public class DeckAudioBank : AudioBankInterface<AUDIO_DECK_SOUND_TYPE, AudioDeckEnumDictionary>
{
	#region Control Points method
	#endregion
}

[System.Serializable]
public class AudioDeckEnumDictionary : EnumDictionary<AUDIO_DECK_SOUND_TYPE, AudioClip>
{
}
