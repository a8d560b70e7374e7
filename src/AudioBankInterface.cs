/*
 * A generic component that maps each value of one enum to an AudioClip and hands the chosen clip
 * to the tagged AudioManager.
 */
using UnityEngine;

public abstract class AudioBankInterface<TEnum, TDictionary> : MonoBehaviour where TEnum : struct, System.IConvertible where TDictionary : EnumDictionary<TEnum, AudioClip>, new()
{
	#region Non serialized members

	private AudioManager AudioManagerLink;

	#endregion

	#region Serialized members

	public TDictionary SoundBank = new TDictionary();

	#endregion

	#region Control Points method

	void Awake()
	{
		AudioManagerLink = GameObject.FindWithTag("AudioManager").GetComponent<AudioManager>();
	}

	#endregion

	#region Public methods

	public void PlaySound(TEnum sound_type)
	{
		// The double cast turns the enum into its integer index, which is the key the dictionary
		// uses.
		AudioManagerLink.PlayAudioClip(SoundBank[((int)(object)(sound_type))]);
	}

	#endregion
}
