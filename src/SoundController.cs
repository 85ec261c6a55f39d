/*
 * Plays sounds by adding a new AudioSource to one shared object for each request. Non-looping
 * sources remove themselves once their clip length has passed, and looping ones stay until
 * StopAllSounds. Clips are looked up by name through SceneController.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SoundController : MonoBehaviour
{
    public static SoundController instance;

    public GameObject AudioListenerObject;

    public bool isSoundOn;

    public void Awake()
    {
        instance = this;

        isSoundOn = true;
    }

    public void PlaySound(string name, bool loop = false, float volume = 1f)
    {
        PlaySound(SceneController.instance.GetSoundByName(name), loop, volume);
    }

    public void PlaySound(AudioClip clip, bool loop, float volume)
    {
        if (clip == null)
            return;

        // Every call adds its own source, so the same clip can overlap with itself.
        AudioSource audioSource = AudioListenerObject.AddComponent<AudioSource>();
        audioSource.clip = clip;
        audioSource.Play();
        audioSource.loop = loop;
        audioSource.volume = volume;

        if (!loop)
            StartCoroutine(this._DestroyAfterPlay(audioSource));
    }

    IEnumerator _DestroyAfterPlay(AudioSource source)
    {
        // The wait uses scaled time, so pausing delays removal of the source.
        yield return new WaitForSeconds(source.clip.length);
        Destroy(source);
    }

    public void StopAllSounds()
    {
        foreach (AudioSource source in AudioListenerObject.GetComponents<AudioSource>())
        {
            // DestroyImmediate removes the sources within the current call, so a sound played
            // right afterwards and IsSoundCurrentlyPlaying checks see none of them.
            DestroyImmediate(source);
        }
    }

    public void SoundOn(bool isTrue)
    {
        // Sets the global listener volume, which mutes or restores every source at once.
        AudioListener.volume = isTrue ? 1 : 0;
        this.isSoundOn = isTrue;
    }

    /// <summary>
    /// Reports whether any source holds this clip, whether or not it is still audible.
    /// </summary>
    public bool IsSoundCurrentlyPlaying(AudioClip audio)
    {
        foreach (AudioSource audioSource in AudioListenerObject.GetComponents<AudioSource>())
        {
            if (audioSource.clip == audio)
                return true;
            
        }
        return false;
    }

    public void PlayBGMIfNotExists()
    {
        AudioClip bgm = SceneController.instance.GetSoundByName("bgm");
        // Starts the looping background music at half volume only when no source holds it yet, so
        // repeated calls do not stack copies.
        if (bgm != null && !IsSoundCurrentlyPlaying(bgm))
            PlaySound(bgm, true, 0.5f);
    }
}
