/*
 * Applies the audio preferences to the AudioController category volumes and adds a ducking
 * multiplier to music. Update compares the model's version and the current multiplier with cached
 * copies, and reapplies all category volumes only when one of them changed. Duck and Unduck start
 * coroutines that move the multiplier over time, and Unduck bumps a generation counter so that
 * earlier fades stop.
 */
using UnityEngine;
using System.Collections;
using solnerex.core.data.providers;

[RequireComponent(typeof(AudioController))]
public class LotusAudioController : DataProvider
{
  [SerializeField]
  private string[] musicCategories = new string[] { "Music", "2DAmbience" };

  [SerializeField]
  private string[] sfxCategories = new string[] { "UI", "WinLoseLevelUpChallenge" };

  public AudioPreferencesModel Model { get; private set; }

  private float duckMultiplier = 1f;
  private float? cachedDuck = null;
  private ulong cached = 0;
  private int duckGeneration = 0;

  private void Start()
  {
    Model = new AudioPreferencesModel();
  }

  private void Update()
  {
    if (cached != Model.Version
        || !cachedDuck.HasValue
        || cachedDuck.Value != duckMultiplier)
    {
      cachedDuck = duckMultiplier;
      cached = Model.Version;

      dirtyUpdate();
    }
  }
  public Coroutine Duck(float duckPercent, float duration)
  {
    // Duck always fades from 1 toward the clamped percent, whatever the current multiplier is.
    return StartCoroutine(duck(1.0f, Mathf.Clamp01(duckPercent), duration));
  }

  public Coroutine Unduck(float duration)
  {
    duckGeneration++;
    return StartCoroutine(duck(duckMultiplier, 1.0f, duration));
  }

  private IEnumerator duck(float start, float end, float duration)
  {
    bool ducking = end < start;
    int generation = duckGeneration;
    if (duration > 0.0f && start != end)
    {
      float startTime = Time.time;
      while (Time.time < startTime + duration)
      {
        if (generation != duckGeneration)
        {
          yield break;
        }
        float val = Mathf.Lerp(start, end, (Time.time - startTime) / duration);
        // During a fade the multiplier only moves in the direction of travel: a duck toward 0.5
        // leaves a multiplier already at 0.2 alone until the final assignment.
        if ((ducking && val < duckMultiplier)
            || (!ducking && val > duckMultiplier))
        {
          duckMultiplier = Mathf.Lerp(start, end, (Time.time - startTime) / duration);
        }
        yield return null;
      }
    }
    // Lands on the target unless a later unduck took over, including for zero duration or when start equals end.
    if (generation == duckGeneration)
    {
      duckMultiplier = end;
    }
  }

  private void dirtyUpdate()
  {
    foreach (string field in musicCategories)
    {
      // Muting forces 0; otherwise music is scaled by the duck, so volume 0.8 with multiplier 0.5
      // gives 0.4.
      AudioController.SetCategoryVolume(field, Model.MusicMuted ? 0.0f : Model.MusicVolume * duckMultiplier);
    }

    foreach (string field in sfxCategories)
    {
      AudioController.SetCategoryVolume(field, Model.SFXMuted ? 0.0f : Model.SFXVolume);
    }
  }
}
