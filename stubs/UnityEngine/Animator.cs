// Stand-in for the Unity engine (UnityEngine): Animator, which holds its parameters (no animation runs, so every
// state has played to its end).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly Dictionary<int, object> parameters = new Dictionary<int, object>();

        public bool keepAnimatorControllerStateOnDisable { get; set; }

        public bool isInitialized => isActiveAndEnabled;

        public int layerCount => 1;

        public static int StringToHash(string name)
        {
            unchecked
            {
                int hash = (int)2166136261;
                foreach (char c in name)
                {
                    hash = (hash ^ c) * 16777619;
                }
                return hash;
            }
        }

        public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);

        public void SetBool(int id, bool value) => parameters[id] = value;

        public bool GetBool(string name) => GetBool(StringToHash(name));

        public bool GetBool(int id) => parameters.TryGetValue(id, out object value) && value is true;

        public void SetInteger(string name, int value) => SetInteger(StringToHash(name), value);

        public void SetInteger(int id, int value) => parameters[id] = value;

        public int GetInteger(string name) => parameters.TryGetValue(StringToHash(name), out object value) && value is int number ? number : 0;

        // A trigger stays set until it is reset (no transition consumes it).
        public void SetTrigger(string name) => SetTrigger(StringToHash(name));

        public void SetTrigger(int id) => parameters[id] = true;

        public void ResetTrigger(string name) => ResetTrigger(StringToHash(name));

        public void ResetTrigger(int id) => parameters[id] = false;

        // The state starts and, as no animation runs, has played to its end at once.
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = 0f)
        {
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo();

        // No animation runs, so no layer is ever between two states.
        public bool IsInTransition(int layerIndex) => false;
    }

    public struct AnimatorStateInfo
    {
        public float normalizedTime => 1f;

        // Clips are blank: a state lasts no time.
        public float length => 0f;
    }
}
