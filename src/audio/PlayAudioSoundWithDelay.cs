/*
 * Plays a named sound after an optional delay, once at Start or on every enable depending on
 * playOnEnable. A coroutine does the work, and Stop can cancel it while it is waiting or while the
 * sound is playing.
 */
using System.Collections;
using lotus;
using UnityEngine;

namespace iron.audio
{
  public class PlayAudioSoundWithDelay : MonoBehaviour
  {
    [SerializeField]
    private string soundName;
    
    [SerializeField]
    private float delay;
    
    [SerializeField]
    private bool playOnEnable;

    private bool stopRequested;

    private void Start()
    {
      if (!playOnEnable)
      {
        StartCoroutine(play());
      }
    }

    private void OnEnable()
    {
      if (playOnEnable)
      {
        StartCoroutine(play());
      }
    }

    private IEnumerator play()
    {
      // Each run clears any earlier stop request before waiting.
      stopRequested = false;
      var startTime = Time.time;
      while (delay > 0 && Time.time < (startTime + delay) && !stopRequested)
      {
        yield return null;
      }

      if (!stopRequested)
      {
        var playingSound = AudioUtil.Play(soundName);
        while (playingSound != null && playingSound.IsPlaying())
        {
          yield return null;

          // Checked after each frame, so Stop halts the sound within one frame.
          if (stopRequested)
          {
            playingSound.Stop();
            playingSound = null;
          }
        }
      }
    }

    public void Stop()
    {
      stopRequested = true;
    }
  }
}
