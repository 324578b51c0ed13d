using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;

namespace Iron.Tests
{
    // Each test starts on a fresh engine with a data folder of its own, and leaves the engine reset.
    public abstract class EngineTest : IDisposable
    {
        protected EngineTest()
        {
            Engine.Reset();
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "iron-tests-" + Guid.NewGuid().ToString("N"));
        }

        public virtual void Dispose()
        {
            Engine.Reset();
        }

        // A new object under a parent, as the scene holds it.
        protected static GameObject Child(string name, Transform parent)
        {
            var gameObject = new GameObject(name);
            gameObject.transform.SetParent(parent);
            return gameObject;
        }

        // A text under the parent for each named text field of the component, named for its field.
        protected static void Texts(Component component, Transform parent, params string[] fields)
        {
            foreach (string field in fields)
            {
                PromptTests.Set(component, field, Child(field, parent).AddComponent<TextMeshProUGUI>());
            }
        }

        // The texts shown under a component, in order.
        protected static string[] ShownTexts(Component component) =>
            component.GetComponentsInChildren<TMP_Text>().Select(t => t.text).ToArray();
    }
}
