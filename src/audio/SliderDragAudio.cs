/*
 * Plays the configured sound whenever Event_OnSliderValueChanged is called; the object must also
 * carry a Slider.
 */
using lotus;
using UnityEngine;
using UnityEngine.UI;

namespace iron.audio
{
  [RequireComponent(typeof(Slider))]
  public class SliderDragAudio : MonoBehaviour
  {
    [SerializeField]
    private string soundName;

    public void Event_OnSliderValueChanged()
    {
      AudioUtil.Play(soundName);
    }
  }
}
