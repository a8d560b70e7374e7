/*
 * Plays music and sound effects, and keeps the player's mute and volume settings in PlayerPrefs.
 * Music alternates between two sources: StartMusic flips the index, loads the clip and fades it
 * in, while StopAllMusic fades out whatever is still playing, so a switch cross-fades. Sound
 * effects play as one-shots, rotating round-robin through a list of sources. Awake loads the saved
 * settings first, so volumes are applied before any playback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
	#region Non serialized members

	public static string AudioMuteKey = "audio_mute_key";

	public static string MusicVolumeKey = "audio_music_volume_key";

	public static string SoundVolumeKey = "audio_sound_volume_key";

	private AUDIO_MUSIC_TYPE CurrentMusicType = AUDIO_MUSIC_TYPE.None;

	[HideInInspector]
	public bool AudioIsMuted = false;

	private Coroutine PlayMusicCoroutine = null;

	private int MusicSourceIndex = 0;

	private int SoundSourceIndex = 0;

	#endregion

	#region Inspector data

	public AudioMusicEnumDictionary MusicBank = new AudioMusicEnumDictionary();

	public AudioSource[] MusicAudioSourceTable = new AudioSource[2];

	public List<AudioSource> SoundAudioSourceTable = new List<AudioSource>();

	public float FadeInDuration = 1.0f;

	public float FadeOutDuration = 0.66f;

	[HideInInspector]
	public float MusicVolume = 1.0f;

	[HideInInspector]
	public float SoundVolume = 1.0f;

	#endregion

	#region Control Points method

	void Awake()
	{
		LoadAndApplySettings();
		SoundSourceIndex = 0;
		MusicSourceIndex = 0;
	}

	#endregion

	#region Public methods (do not call GameObject.Instantiate(...))

	public void StopAllMusic()
	{
		if (PlayMusicCoroutine != null)
		{
			StopCoroutine(PlayMusicCoroutine);
			PlayMusicCoroutine = null;
		}

		for (int i = 0; i < MusicAudioSourceTable.Length; i++)
		{
			AudioSource music_source = MusicAudioSourceTable[i];
			if (music_source.isPlaying)
			{
				StartCoroutine(StopWithFadeOut(music_source, FadeOutDuration));
			}
		}

		// Resetting to None lets the next StartMusic call pass its change check, even for the
		// track that was just stopped.
		CurrentMusicType = AUDIO_MUSIC_TYPE.None;
	}

	public void StartMusic(AUDIO_MUSIC_TYPE music_to_play)
	{
		// Asking for the track already selected does nothing, so it keeps playing without
		// restarting.
		if (CurrentMusicType != music_to_play)
		{
			StopAllMusic();
			CurrentMusicType = music_to_play;

			// Flips between 0 and 1, so the new track plays on the source that is not fading out;
			// only indices 0 and 1 are ever used.
			MusicSourceIndex = 1 - MusicSourceIndex;
			MusicAudioSourceTable[MusicSourceIndex].clip = MusicBank[(int)music_to_play];
			RestartMusic();
		}
	}

	public void RestartMusic()
	{
		// While muted nothing starts, but the clip stays assigned, so a later call can play it.
		if (!AudioIsMuted)
		{
			if (PlayMusicCoroutine != null)
			{
				StopCoroutine(PlayMusicCoroutine);
			}

			MusicAudioSourceTable[MusicSourceIndex].Stop();
			PlayMusicCoroutine = StartCoroutine(PlayWithFadeIn(MusicAudioSourceTable[MusicSourceIndex], FadeInDuration));
		}
	}

	public void PlayAudioClip(AudioClip audio_clip_to_play)
	{
		if (AudioIsMuted)
		{
			return;
		}

		// The post-increment plays on the current source and then advances; wrapping to 0 cycles
		// the list, e.g. with 3 sources the order is 0, 1, 2, 0.
		SoundAudioSourceTable[SoundSourceIndex++].PlayOneShot(audio_clip_to_play);
		if (SoundSourceIndex >= SoundAudioSourceTable.Count)
		{
			SoundSourceIndex = 0;
		}
	}

	public void SetVolumes(float music_volume, float sound_volume)
	{
		MusicVolume = music_volume;
		for (int i = 0; i < MusicAudioSourceTable.Length; i++)
		{
			MusicAudioSourceTable[i].volume = MusicVolume;
		}

		SoundVolume = sound_volume;
		foreach (AudioSource audio_source in SoundAudioSourceTable)
		{
			audio_source.volume = SoundVolume;
		}
	}

	public void LoadAndApplySettings()
	{
		// Missing keys default to unmuted and full volume.
		AudioIsMuted = PlayerPrefs.GetInt(AudioMuteKey, 0) == 1;

		SetVolumes(PlayerPrefs.GetFloat(MusicVolumeKey, 1.0f), PlayerPrefs.GetFloat(SoundVolumeKey, 1.0f));
	}

	public void SaveSettings()
	{
		PlayerPrefs.SetInt(AudioMuteKey, AudioIsMuted ? 1 : 0);
		PlayerPrefs.SetFloat(MusicVolumeKey, MusicVolume);
		PlayerPrefs.SetFloat(SoundVolumeKey, SoundVolume);
	}

	#endregion

	#region Routines

	private IEnumerator PlayWithFadeIn(AudioSource audio_source, float fade_duration)
	{
		float current_duration = 0.0f;

		audio_source.volume = 0.0f;
		audio_source.Play();
		yield return 0.0f;

		while (current_duration < fade_duration)
		{
			// Volume ramps linearly from 0 toward MusicVolume; with a 1 s fade, 0.5 s in it is
			// half of MusicVolume.
			audio_source.volume = MusicVolume * (current_duration / fade_duration);
			current_duration += Time.deltaTime;

			yield return 0.0f;
		}

		audio_source.volume = MusicVolume;
	}

	private IEnumerator StopWithFadeOut(AudioSource audio_source, float fade_duration)
	{
		float duration = 0.0f;
		// The fade starts from the configured music volume, not from the source's current volume.
		float initial_volume = MusicVolume;
		yield return 0.0f;

		while (duration < fade_duration)
		{
			// The source may be destroyed while the fade runs; Unity's null check then ends the
			// routine early.
			if (audio_source == null)
			{
				yield break;
			}

			audio_source.volume = initial_volume - (initial_volume * duration / fade_duration);
			duration += Time.deltaTime;

			yield return 0.0f;
		}

		if (audio_source != null)
		{
			audio_source.Stop();
		}
	}

	#endregion
}


[System.Serializable]
public class AudioMusicEnumDictionary : EnumDictionary<AUDIO_MUSIC_TYPE, AudioClip>
{
}
