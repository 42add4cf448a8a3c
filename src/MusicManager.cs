/*
 * Plays audio on a caller-supplied AudioSource and records the last clip and its length in shared
 * static state. Play and Play2 load the clip from Resources by path, and Play3 takes a clip that
 * is already loaded. Every call overwrites current and time, so both describe only the most recent
 * call.
 */
using System;
using UnityEngine;

public class MusicManager
{

    /// <summary>
    /// Length in seconds of the last clip played, or 0 when the last path lookup found no clip.
    /// </summary>
    public static float time { get; private set; }

    public static AudioClip current { get; private set; }

    public static void Play(String path, AudioSource component, bool loop = false, bool mute = false)
    {
        current = Resources.Load<AudioClip>(path);
        // If the resource is missing, current stays null, time becomes 0, and the AudioSource
        // keeps its previous clip.
        if (current == null)
        {
            time = 0;
            return;
        }
        component.clip = current;
        time = current.length;
        component.loop = loop;
        component.mute = mute;
        component.Play();
    }

    public static void Play2(String path, AudioSource component, bool loop = false, bool mute = false, System.Action events = null)
    {
        current = Resources.Load<AudioClip>(path);
        if (current == null)
        {
            time = 0;
            return;
        }
        component.clip = current;
        time = current.length;
        component.loop = loop;
        component.mute = mute;
        component.Play();
        // The callback runs right after playback starts, not when the clip finishes.
        if (events != null)
            events();
    }

    public static void Play3(AudioClip clip, AudioSource component, bool loop = false, bool mute = false, System.Action events = null)
    {
        // There is no null check here, so clip must be non-null because its length is read.
        current = clip;
        component.clip = current;
        time = current.length;
        component.loop = loop;
        component.mute = mute;
        component.Play();
        if (events != null)
            events();
    }

    public static void Stop(AudioSource component)
    {
        // Clearing loop first means the source is not left in looping mode after it stops.
        component.loop = false;
        component.Stop();
    }
}
