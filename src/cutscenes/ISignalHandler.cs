/*
 * Pairs firing a named signal with an IEnumerator for waiting on one.
 */
using System.Collections;

namespace cutscenes
{
    public interface ISignalHandler
    {
        void FireSignal (string pSignal);

        IEnumerator WaitForSignal (string pSignal);
    }
}
