// Stand-in for the Unity engine (UnityEngine.Serialization): FormerlySerializedAs (an editor rename marker; no effect).
using System;

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field)]
    public class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName)
        {
        }
    }
}
