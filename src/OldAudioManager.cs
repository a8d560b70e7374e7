using UnityEngine;
using DG.Tweening;
using SynoNix;

public class OldAudioManager : MonoBehaviour
{
    public static OldAudioManager Get { get; private set; }

    AudioSource audioSource;

    void Awake ()
    {
		Get = this;
        audioSource = GetComponent<AudioSource>();
    }

    void Start ()
    {
		#if SYNONIX_UNITY_CHEAT_MANAGER_ENABLED
        	if (SynoNix.Singleton<CheatManager>.Instance.NoAudio)		audioSource.Stop();
		#endif
    }
}
