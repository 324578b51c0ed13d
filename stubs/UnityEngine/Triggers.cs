// Stand-in for the Unity engine (UnityEngine): trigger messages. Each frame, before the Updates, two active box colliders
// whose boxes start to overlap each get OnTriggerEnter(the other), and OnTriggerExit(the other) when they stop. No forces.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Triggers
    {
        private static readonly HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();

        internal static void EngineStep()
        {
            BoxCollider[] boxes = Engine.components.OfType<BoxCollider>().Where(b => b.enabled && b.gameObject.activeInHierarchy).ToArray();
            touching.RemoveWhere(pair => !boxes.Contains(pair.Item1) || !boxes.Contains(pair.Item2));
            // Any two enabled box colliders on active objects pair up here; Unity needs a
            // Rigidbody and a trigger collider among them.
            for (int i = 0; i < boxes.Length; i++)
            {
                for (int j = i + 1; j < boxes.Length; j++)
                {
                    var pair = (boxes[i], boxes[j]);
                    bool overlap = overlaps(boxes[i].bounds, boxes[j].bounds);
                    if (overlap != touching.Contains(pair))
                    {
                        string message = overlap ? "OnTriggerEnter" : "OnTriggerExit";
                        if (overlap) touching.Add(pair); else touching.Remove(pair);
                        send(boxes[i], message, boxes[j]);
                        send(boxes[j], message, boxes[i]);
                    }
                }
            }
        }

        internal static void EngineReset() => touching.Clear();

        private static bool overlaps(Bounds a, Bounds b) =>
            a.min.x <= b.max.x && b.min.x <= a.max.x && a.min.y <= b.max.y && b.min.y <= a.max.y && a.min.z <= b.max.z && b.min.z <= a.max.z;

        private static void send(Collider to, string message, Collider other)
        {
            // Disabled behaviours get nothing here; Unity also sends trigger messages to disabled
            // scripts.
            foreach (var behaviour in to.GetComponents<MonoBehaviour>().Where(b => b.isActiveAndEnabled))
            {
                MethodInfo method = behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(Collider) }, null);
                method?.Invoke(behaviour, new object[] { other });
            }
        }
    }
}
