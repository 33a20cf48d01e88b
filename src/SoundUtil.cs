using System.Collections;
using UnityEngine;

/// <summary>
/// Plays the sounds of SoundManager.Sounds (by clip name) on a given AudioSource. The source is
/// passed by reference: a destroyed source is cleared to null and then nothing plays.
/// </summary>
public static class SoundUtil
{
    /// <summary>
    /// Plays the clip once on the source, over whatever it already plays.
    /// </summary>
    public static void Play(ref AudioSource source, string clip, float volume)
    {
        if (source == null)
        {
            source = null;
            return;
        }
        AudioClip sound = GetClip(clip);
        if (sound != null)
            source.PlayOneShot(sound, volume);
    }

    /// <summary>
    /// Makes the clip the source's own clip and plays it, looping or not, at full volume.
    /// </summary>
    public static void PlayLoop(ref AudioSource source, string clip, bool loop)
    {
        PlayLoop(ref source, clip, loop, 1f);
    }

    /// <summary>
    /// Makes the clip the source's own clip and plays it, looping or not, at volume.
    /// </summary>
    public static void PlayLoop(ref AudioSource source, string clip, bool loop, float volume)
    {
        if (source == null)
        {
            source = null;
            return;
        }
        AudioClip sound = GetClip(clip);
        if (sound == null)
            return;
        source.clip = sound;
        source.loop = loop;
        source.volume = volume;
        source.Play();
    }

    /// <summary>
    /// Stops what the source plays.
    /// </summary>
    public static void Stop(ref AudioSource source)
    {
        if (source == null)
        {
            source = null;
            return;
        }
        source.Stop();
    }

    /// <summary>
    /// Plays the clip once on the player's source and waits for its length.
    /// </summary>
    public static IEnumerator PlayAndWaitForEnd(string clip)
    {
        return PlayAndWaitForEnd(SoundManager.PlayerSource, clip, 1f);
    }

    /// <summary>
    /// Plays the clip once on the source and waits for its length.
    /// </summary>
    public static IEnumerator PlayAndWaitForEnd(AudioSource source, string clip)
    {
        return PlayAndWaitForEnd(source, clip, 1f);
    }

    /// <summary>
    /// Plays the clip once on the source at volume and waits for its length.
    /// </summary>
    public static IEnumerator PlayAndWaitForEnd(AudioSource source, string clip, float volume)
    {
        AudioClip sound = GetClip(clip);
        if (sound == null || source == null)
            yield break;
        source.PlayOneShot(sound, volume);
        yield return new WaitForSeconds(sound.length);
    }

    static AudioClip GetClip(string clip)
    {
        AudioClip sound;
        if (!SoundManager.Sounds.TryGetValue(clip, out sound))
            Debug.LogWarning("SoundUtil: no sound " + clip);
        return sound;
    }
}
