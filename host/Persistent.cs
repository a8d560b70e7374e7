using System;
using UnityEngine;
using Make = Build;

// The objects that live across scenes, built once at start: the audio manager, the scene loader,
// the battle's options and cheats.
public static class Persistent
{
	public static void Build()
	{
		GameObject audio = Make.Root("AudioManager", "AudioManager");
		audio.SetActive(false);
		AudioManager manager = Make.Add<AudioManager>(audio);
		Bank(manager.MusicBank);
		for (int i = 0; i < manager.MusicAudioSourceTable.Length; i++)
		{
			manager.MusicAudioSourceTable[i] = Make.Add<AudioSource>(Make.Child(audio, "Music" + i));
		}
		for (int i = 0; i < 4; i++)
		{
			manager.SoundAudioSourceTable.Add(Make.Add<AudioSource>(Make.Child(audio, "Sound" + i)));
		}
		Make.Add<OnlyOnePersistentInstance>(audio);
		audio.SetActive(true);

		GameObject loader = Make.Root("SceneLoader", "SceneLoader");
		Make.Add<SceneLoader>(loader);
		Make.Add<OnlyOnePersistentInstance>(loader);

		GameObject helpers = Make.Root("GameHelpers");
		Make.Add<CheatManager>(helpers);
		OptionsManager options = Make.Add<OptionsManager>(helpers);
		options.AIOptions = new AIOptions();
		options.CameraOptions = new CameraOptions();
		options.AnimationOptions = new AnimationOptions();
		options.EffectOptions = new EffectOptions();
		// A picked card is carried below the board, so the camera straight above sees the slot
		// under the pointer rather than the card.
		options.PickedCardYOffset = -1.0f;
		UnityEngine.Object.DontDestroyOnLoad(helpers);
	}

	// One clip per member of the enum, named after it.
	public static void Bank<TEnum>(EnumDictionary<TEnum, AudioClip> bank) where TEnum : struct, IConvertible
	{
		for (int i = 0; i < bank.EnumNameTable.Count; i++)
		{
			bank[i] = new AudioClip { name = bank.EnumNameTable[i] };
		}
	}
}
