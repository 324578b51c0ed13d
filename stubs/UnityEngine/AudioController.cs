// Stand-in for the audio plugin's AudioController and AudioObject: category volumes and the sounds asked for are
// recorded; audio clips are blank, so a sound has stopped as soon as it is played.
using System.Collections.Generic;
using UnityEngine;

public class AudioController : MonoBehaviour
{
    private static readonly Dictionary<string, float> categoryVolumes = new Dictionary<string, float>();
    private static readonly List<string> played = new List<string>();

    // Not in the plugin: every audio ID played, in order.
    public static IReadOnlyList<string> Played => played;

    public static void SetCategoryVolume(string name, float volume)
    {
        categoryVolumes[name] = volume;
    }

    public static float GetCategoryVolume(string name)
    {
        return categoryVolumes.TryGetValue(name, out float volume) ? volume : 1f;
    }

    public static AudioObject Play(string audioID)
    {
        played.Add(audioID);
        return new AudioObject(audioID);
    }

    public static AudioObject Play(string audioID, Transform parentObj)
    {
        return Play(audioID);
    }

    public static void Stop(string audioID)
    {
    }

    internal static void EngineReset()
    {
        categoryVolumes.Clear();
        played.Clear();
    }
}

public class AudioObject
{
    public AudioObject(string audioID)
    {
        this.audioID = audioID;
    }

    public string audioID { get; }

    public AudioItem audioItem { get; } = new AudioItem();

    // As for a destroyed object: a sound that has stopped counts as absent.
    public static implicit operator bool(AudioObject audioObject) => !ReferenceEquals(audioObject, null) && audioObject.IsPlaying();

    public bool IsPlaying() => false;

    public void Stop()
    {
    }
}

// The audio plugin's sound item settings: the blank clips never loop.
public class AudioItem
{
    public enum LoopMode
    {
        None,
        LoopSubitem,
        LoopSequence
    }

    public LoopMode Loop = LoopMode.None;
}
