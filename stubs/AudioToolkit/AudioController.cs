// Replacement for an asset-store audio toolkit's AudioController (not its code): only the calls the
// scripts make. A sound is a GameObject named after its audio ID with an AudioSource, a child of the
// given parent at its position; its volume is the asked volume times its category's volume. The
// categories are read from Resources/AudioCategories.txt, one line each: "Category: ID, ID".
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public static class AudioController
{
    static Dictionary<string, string> categoryOf;
    static readonly Dictionary<string, float> categoryVolume = new Dictionary<string, float>();
    static readonly List<(AudioSource source, string id, float volume)> sounds = new List<(AudioSource, string, float)>();
    static GameObject music;

    public static void Play(string audioID) => Play(audioID, null, 1, 0, 0);
    public static void Play(string audioID, Transform parent) => Play(audioID, parent, 1, 0, 0);
    public static void Play(string audioID, Transform parent, float volume) => Play(audioID, parent, volume, 0, 0);

    /// <summary>startTime, the point in the clip to start from, has nothing to act on here.</summary>
    public static void Play(string audioID, Transform parent, float volume, float delay, float startTime) =>
        Start(audioID, parent, volume, delay);

    /// <summary>Stops the music that plays, then plays this one.</summary>
    public static void PlayMusic(string audioID, Transform parent, float volume, float delay, float startTime)
    {
        if (music) UnityEngine.Object.Destroy(music);
        music = Start(audioID, parent, volume, delay);
    }

    static GameObject Start(string audioID, Transform parent, float volume, float delay)
    {
        GameObject sound = new GameObject(audioID);
        if (parent)
        {
            sound.transform.position = parent.position;
            sound.transform.parent = parent;
        }
        AudioSource source = sound.AddComponent<AudioSource>();
        source.volume = volume * VolumeOf(CategoryOf(audioID));
        source.PlayDelayed(delay);
        sounds.Add((source, audioID, volume));
        return sound;
    }

    public static void Stop(string audioID)
    {
        foreach (var s in Playing().Where(s => s.id == audioID)) UnityEngine.Object.Destroy(s.source.gameObject);
    }

    /// <summary>The fade time is not kept: the category pauses at once.</summary>
    public static void PauseCategory(string category, float fadeOut)
    {
        foreach (var s in Playing().Where(s => CategoryOf(s.id) == category)) s.source.Pause();
    }

    public static void UnpauseCategory(string category, float fadeIn)
    {
        foreach (var s in Playing().Where(s => CategoryOf(s.id) == category)) s.source.UnPause();
    }

    /// <summary>Rescales the category's sounds that play and those played later.</summary>
    public static void SetCategoryVolume(string category, float volume)
    {
        categoryVolume[category] = volume;
        foreach (var s in Playing().Where(s => CategoryOf(s.id) == category)) s.source.volume = s.volume * volume;
    }

    /// <summary>Forgets the sounds and category volumes, for a new start of the engine.</summary>
    internal static void Clear()
    {
        sounds.Clear();
        categoryVolume.Clear();
        music = null;
    }

    static List<(AudioSource source, string id, float volume)> Playing()
    {
        sounds.RemoveAll(s => !s.source);
        return sounds.ToList();
    }

    static float VolumeOf(string category) =>
        category != null && categoryVolume.TryGetValue(category, out float v) ? v : 1;

    static string CategoryOf(string audioID)
    {
        if (categoryOf == null)
        {
            categoryOf = new Dictionary<string, string>();
            string path = Path.Combine(AppContext.BaseDirectory, "Resources", "AudioCategories.txt");
            foreach (string[] line in File.ReadAllLines(path).Select(l => l.Split(':')).Where(l => l.Length == 2))
                foreach (string id in line[1].Split(',').Select(i => i.Trim()))
                    categoryOf[id] = line[0].Trim();
        }
        return categoryOf.TryGetValue(audioID, out string category) ? category : null;
    }
}
