/*
 * Menu sound bank: a serializable dictionary maps each menu sound enum value to a clip.
 */
using UnityEngine;

public class MenuAudioBank : AudioBankInterface<AUDIO_MENU_SOUND_TYPE, AudioMenuEnumDictionary>
{
	#region Control Points method
	#endregion
}

[System.Serializable]
public class AudioMenuEnumDictionary : EnumDictionary<AUDIO_MENU_SOUND_TYPE, AudioClip>
{
}
