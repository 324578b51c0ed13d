// Stand-in for the Unity engine (UnityEngine): PropertyAttribute, the base of attributes that change how the
// inspector draws a field (no inspector here: no effect).
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field, Inherited = true)]
    public abstract class PropertyAttribute : Attribute
    {
    }
}
