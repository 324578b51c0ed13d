// Stand-in for the Unity engine (UnityEngine): a coroutine's wait in real time, which the time scale does not change.
using System.Collections;

namespace UnityEngine
{
    public class WaitForSecondsRealtime : IEnumerator
    {
        private readonly float until;

        public WaitForSecondsRealtime(float time)
        {
            until = Time.unscaledTime + time;
        }

        public object Current => null;

        public bool MoveNext() => Time.unscaledTime < until;

        public void Reset()
        {
        }
    }
}
