// Stand-in for the Unity engine (UnityEngine): ScriptableObject, a data asset, and the editor's CreateAssetMenu marker (no effect).
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }

        public string menuName { get; set; }
    }
}
