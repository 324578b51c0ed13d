using System.Collections;

namespace iron.match.renderers.endgame
{
    /// <summary>
    /// Callers yield on Play to wait until the whole sequence has finished.
    /// </summary>
    public interface IVictoryRenderer
    {
        /// <summary>
        /// An IVictoryRenderer coroutine that plays the full sequence of
        /// animations. For example, the 'Left to right wipe' will process the
        /// following:
        /// 1. Mask begins to appear at the left side of screen.
        /// 2. Mask is completely visible.
        /// 3. Mask continues to the right, revealing contents.
        /// 4. Mask is removed from screen.
        /// </summary>
        /// <returns></returns>
        IEnumerator Play();
    }
}
