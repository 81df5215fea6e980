/*
 * Fades and pauses music sources and slides a mixer parameter, each as a coroutine kept in its own
 * field, so a new call first stops the one still running on that source or parameter. The instance
 * methods drive the menu music, while the static ones reach the game music and the mixer through
 * control, so they need an Awake to have run first. A fade ends by setting the volume to 0 and
 * then calling the stop or pause it was handed, and StartMainMenuMusic and Resume put the volume
 * back to 1.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// Menu and game music, and the mixer's low-pass cutoff that muffles the music while paused.
/// The static members act on the instance that woke last.
/// </summary>
public class Music : MonoBehaviour
{
    static Music control;

    [Header("//MUSIC SHIT")]
    public AudioSource mainMenuMusic;
    public AudioSource gameMusic;

    [Header("//MIXER SHIT")]
    public AudioMixer mixer;
    public string lowpassParameter = "lowpassCutoff";

    Coroutine menuFade, gameFade, lowpassMove;

    void Awake()
    {
        control = this;
    }

    public void StartMainMenuMusic()
    {
        // Stopping the fade first keeps it from lowering the volume again and stopping the music
        // just after it starts.
        Stop(ref menuFade);
        mainMenuMusic.volume = 1;
        if (!mainMenuMusic.isPlaying)
            mainMenuMusic.Play();
    }

    public void StopMainMenuMusic(float fadeTime)
    {
        Stop(ref menuFade);
        menuFade = StartCoroutine(Fade(mainMenuMusic, fadeTime, mainMenuMusic.Stop));
    }

    /// <summary>
    /// Puts the game music back to its start.
    /// </summary>
    public static void ResetMusic()
    {
        control.Stop(ref control.gameFade);
        control.gameMusic.Stop();
    }

    public static void Resume()
    {
        control.Stop(ref control.gameFade);
        control.gameMusic.volume = 1;
        // After UnPause a paused source is playing again, so Play only runs for a stopped source,
        // as after ResetMusic, and starts it from the beginning.
        control.gameMusic.UnPause();
        if (!control.gameMusic.isPlaying)
            control.gameMusic.Play();
    }

    public static void Pause(float fadeTime)
    {
        control.Stop(ref control.gameFade);
        control.gameFade = control.StartCoroutine(control.Fade(control.gameMusic, fadeTime, control.gameMusic.Pause));
    }

    /// <summary>
    /// Moves the cutoff (Hz) to cutoff over time seconds; at once for 0.
    /// </summary>
    public static void Lowpass(float time, float cutoff)
    {
        control.Stop(ref control.lowpassMove);
        control.lowpassMove = control.StartCoroutine(control.MoveLowpass(time, cutoff));
    }

    IEnumerator MoveLowpass(float time, float cutoff)
    {
        mixer.GetFloat(lowpassParameter, out float start);
        // With time 0 the loop body never runs and the cutoff is set at once; otherwise the last
        // SetFloat below lands exactly on cutoff, since elapsed / time stays under 1 inside the
        // loop.
        for (float elapsed = 0; elapsed < time; elapsed += Time.deltaTime)
        {
            mixer.SetFloat(lowpassParameter, Mathf.Lerp(start, cutoff, elapsed / time));
            yield return null;
        }
        mixer.SetFloat(lowpassParameter, cutoff);
    }

    IEnumerator Fade(AudioSource source, float fadeTime, Action then)
    {
        float startVolume = source.volume;
        for (float elapsed = 0; elapsed < fadeTime; elapsed += Time.deltaTime)
        {
            source.volume = Mathf.Lerp(startVolume, 0, elapsed / fadeTime);
            yield return null;
        }
        source.volume = 0;
        then();
    }

    void Stop(ref Coroutine coroutine)
    {
        if (coroutine != null)
            StopCoroutine(coroutine);
        coroutine = null;
    }
}
