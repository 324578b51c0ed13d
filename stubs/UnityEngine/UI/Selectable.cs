// Stand-in for the Unity engine (UnityEngine.UI): Selectable and Graphic, the bases of the UI widgets.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        [SerializeField]
        private bool interactableField = true;

        // Not in the engine: whether Select made it the selected widget.
        public bool Selected { get; private set; }

        public void Select()
        {
            Selected = true;
        }

        public bool interactable
        {
            get => interactableField;
            set => interactableField = value;
        }

        // Whether a click reaches it: active, enabled, interactable and not under a non-interactable CanvasGroup.
        public bool IsInteractable()
        {
            if (!interactableField || !isActiveAndEnabled)
            {
                return false;
            }
            for (Transform t = transform; t is not null; t = t.parent)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group is not null && !group.interactable)
                {
                    return false;
                }
            }
            return true;
        }
    }

    public class Graphic : UIBehaviour
    {
        [SerializeField]
        private Color colorField = Color.white;

        public Color color
        {
            get => colorField;
            set => colorField = value;
        }

        public bool raycastTarget { get; set; } = true;
    }

    public class MaskableGraphic : Graphic
    {
    }
}
