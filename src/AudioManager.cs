/*
 * Keeps one shared AudioManager reachable through Instance and sends clips to three AudioSources:
 * one for music and two for effects, so two effects can sound at the same time. Awake destroys the
 * GameObject of any later copy.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public AudioSource musicSource;
    public AudioSource soundsSource;
    public AudioSource soundsSource2;

    public float highVolume = 0.0f;
    public float lowVolume = -80.0f;

    public static AudioManager Instance;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else if(Instance != this)
        {
            Destroy(this.gameObject); 
        }
    }

    public void Play(AudioClip clip)
    {
        soundsSource.clip = clip;
        soundsSource.Play();
    }

    public void PlayAnother(AudioClip clip)
    {
        soundsSource2.clip = clip;
        soundsSource2.Play();
    }

    /// <summary>
    /// PlayOneShot plays the clip alongside whatever the second source is already playing instead
    /// of restarting it.
    /// </summary>
    public void PlayAnotherOnce(AudioClip clip)
    {
        soundsSource2.clip = clip;
        soundsSource2.PlayOneShot(clip);
    }

    public void Stop(AudioClip clip)
    {
        soundsSource.clip = clip;
        soundsSource.Stop();
    }

    public void PlayMusic(AudioClip clip)
    {
        musicSource.clip = clip;
        musicSource.Play();
    }

    /// <summary>
    /// Muting silences all three sources without stopping them, so turning sound back on continues
    /// from the current playback position.
    /// </summary>
    public void ToggleSound(bool isOn)
    {
        soundsSource.mute = !isOn;
        soundsSource2.mute = !isOn;
        musicSource.mute = !isOn;
    }

}
