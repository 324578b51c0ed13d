/*
 * Suppresses the sibling camera effect while the intro sequence flag is set. Awake unloads the
 * effect's trigger. Start then clears the flag, so later loads play the effect.
 */
using iron.prefs;
using UnityEngine;

namespace iron.match.renderers
{
    [RequireComponent(typeof(PlayEffectOnCameraPosition))]
    public class DisableCameraEffectOnIntroSequence : MonoBehaviour
    {
        private void Awake()
        {
            var playEffectComponent = GetComponent<PlayEffectOnCameraPosition>();
            if(Prefs.PlayingIntroSequence.Get())
            {
                playEffectComponent.UnloadTrigger();
            }
        }

        private void Start()
        {
            Prefs.PlayingIntroSequence.Set(false);
    } 
    }
}
