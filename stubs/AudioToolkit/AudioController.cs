// Stand-in for the audio toolkit's AudioController: keeps volumes, the sounds playing and the music (no sound output).
using System.Collections.Generic;
using UnityEngine;

public static class AudioController
{
    static float globalVolume = 1f;
    static readonly Dictionary<string, float> categoryVolumes = new Dictionary<string, float>();
    static readonly HashSet<string> playing = new HashSet<string>();
    static string music;
    // Nothing in the code switches music off or mutes sounds, so these keep the toolkit's defaults.
    const bool musicEnabled = true, soundMuted = false;

    static AudioController()
    {
        StandInEngine.Resetting += () =>
        {
            globalVolume = 1f; categoryVolumes.Clear(); playing.Clear();
            music = null;
        };
    }

    public static bool IsMusicEnabled() { return musicEnabled; }
    public static bool IsSoundMuted() { return soundMuted; }

    public static float GetGlobalVolume() { return globalVolume; }
    public static void SetGlobalVolume(float volume) { globalVolume = Mathf.Clamp01(volume); }

    /// <summary>A category that was never set plays at full volume.</summary>
    public static float GetCategoryVolume(string category)
    {
        float v;
        return categoryVolumes.TryGetValue(category, out v) ? v : 1f;
    }
    public static void SetCategoryVolume(string category, float volume) { categoryVolumes[category] = Mathf.Clamp01(volume); }

    /// <summary>A sound plays until it is stopped (there are no clips to run out).</summary>
    public static void Play(string audioID) { playing.Add(audioID); }

    public static bool IsPlaying(string audioID) { return playing.Contains(audioID) || music == audioID; }

    public static void Stop(string audioID)
    {
        playing.Remove(audioID);
        if (music == audioID) music = null;
    }

    public static void StopAll() { playing.Clear(); music = null; }

    public static void PlayMusic(string audioID, float volume = 1f, float delay = 0f, float startTime = 0f)
    { music = audioID; }

    public static void StopMusic() { music = null; }
}
