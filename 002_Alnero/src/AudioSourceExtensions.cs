/*
 * Extension methods on AudioSource that restart a source on a given clip, play a random clip, or
 * run coroutines that wait for playback to end or ramp the volume. Every method goes through
 * playClip, which stops the source before swapping the clip, so whatever was playing is cut off.
 * The IEnumerator methods do nothing until run with StartCoroutine, and they advance once per
 * frame.
 */
using UnityEngine;
using System.Collections;


public static class AudioSourceExtensions
{
    public static void playClip(this AudioSource audioSource, AudioClip audioclip)
    {
        audioSource.Stop();
        audioSource.clip = audioclip;
        audioSource.Play();
    }

    public static IEnumerator playClip(this AudioSource audioSource, AudioClip audioclip, System.Action onComplete)
    {
        audioSource.playClip(audioclip);

        // Waits frame by frame until isPlaying turns false, so with a looping clip onComplete is
        // never reached.
        while (audioSource.isPlaying)
        {
            yield return null;
        }

        onComplete();
    }

    public static void playRandomClip(this AudioSource audioSource, AudioClip[] clips)
    {
        // The int overload of Random.Range excludes its max, so index spans 0 to Length-1; an
        // empty array makes the indexing throw.
        int index = Random.Range(0, clips.Length);
        audioSource.playClip(clips[index]);
    }

    public static IEnumerator fadeOut(this AudioSource audioSource, AudioClip audioclip, float duration = 1f, System.Action onComplete = null)
    {
        // A non-positive duration falls back to one second, which keeps the division below from
        // dividing by zero.
        if (duration <= 0)
        {
            duration = 1;
        }

        float startingVolume = audioSource.volume;

        audioSource.playClip(audioclip);

        while (audioSource.volume > 0)
        {
            // The step scales with frame time: from volume 0.8 over 2 seconds, each second removes
            // 0.4, so it reaches 0 after about 2 seconds.
            audioSource.volume -= Time.deltaTime * startingVolume / duration;

            yield return null;
        }

        audioSource.volume = startingVolume;

        if (onComplete != null)
            onComplete();
    }
    
    public static IEnumerator fadeIn(this AudioSource audioSource, AudioClip audioclip, float duration = 1f, System.Action onComplete = null)
    {
        if (duration <= 0)
        {
            duration = 1;
        }

        // The volume set before the call is the target; for example, 0.5 over 1 second adds 0.5
        // per second of frame time.
        float endVolume = audioSource.volume;
        audioSource.volume = 0;

        audioSource.playClip(audioclip);

        while (audioSource.volume < endVolume)
        {
            audioSource.volume += Time.deltaTime * endVolume / duration;

            yield return null;
        }
        audioSource.volume = endVolume;

        if (onComplete != null)
            onComplete();
    }
}
