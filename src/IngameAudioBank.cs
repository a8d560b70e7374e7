/*
 * In-game sound bank: a serializable dictionary maps each in-game sound value to a clip.
 */
using UnityEngine;

public class IngameAudioBank : AudioBankInterface<AUDIO_INGAME_SOUND_TYPE, AudioIngameEnumDictionary>
{
	#region Control Points method
	#endregion
}

[System.Serializable]
public class AudioIngameEnumDictionary : EnumDictionary<AUDIO_INGAME_SOUND_TYPE, AudioClip>
{
}
