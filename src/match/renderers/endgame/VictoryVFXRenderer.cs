using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace iron.match.renderers.endgame
{
    /// <summary>
    /// This class controls the victory VFX animations | playing and cancelling.
    /// </summary>
    public class VictoryVFXRenderer : MonoBehaviour
    {
        #region Public Fields
        
        [SerializeField] private float animationTime = 0.0f;
        [SerializeField] private ParticleSystem vfx = null;

        #endregion
        
        #region Public Methods
        
        /// <summary>
        /// This function plays the VFX for a certain amount of time.
        /// </summary>
        public IEnumerator Play()
        {
            // The coroutine only waits out animationTime after starting the particles; it does not
            // stop them, and a zero time returns on the first step.
            vfx.Play();

            float counter = 0.0f;
            while (counter < animationTime)
            {
                counter += Time.deltaTime;
                yield return null;
            }
        }

        #endregion
    }
}
