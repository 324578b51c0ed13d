// Stand-in for the Unity engine (UnityEngine.EventSystems): BaseEventData, PointerEventData and RaycastResult, the data a
// pointer handler receives.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
            currentInputModule = eventSystem;
        }

        /// <summary>
        /// Holds the EventSystem passed to the constructor, whereas Unity's property gives the
        /// event system's current input module.
        /// </summary>
        internal EventSystem currentInputModule { get; }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left,
            Right,
            Middle
        }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public int pointerId { get; set; } = -1;

        public Vector2 position { get; set; }

        public Vector2 delta { get; set; }

        public InputButton button { get; set; }

        public bool dragging { get; set; }

        public bool eligibleForClick { get; set; }

        public GameObject pointerDrag { get; set; }

        public GameObject rawPointerPress { get; set; }

        public Camera pressEventCamera { get; set; }

        public RaycastResult pointerCurrentRaycast { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }

        public Vector3 worldPosition { get; set; }
    }
}
