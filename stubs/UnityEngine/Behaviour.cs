// Stand-in for the Unity engine (UnityEngine): Behaviour, a component that can be enabled and disabled.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        private bool enabledField = true;

        public bool enabled
        {
            get => enabledField;
            set
            {
                if (enabledField == value)
                {
                    return;
                }
                enabledField = value;
                (this as MonoBehaviour)?.EngineRefreshEnabled();
            }
        }

        public bool isActiveAndEnabled => enabledField && !destroyed && !dying && gameObject is not null && gameObject.activeInHierarchy;
    }
}
