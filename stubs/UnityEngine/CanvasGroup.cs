// Stand-in for the Unity engine (UnityEngine): CanvasGroup, the alpha and interactability of a UI branch.
namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        [SerializeField]
        private float alphaField = 1f;

        [SerializeField]
        private bool interactableField = true;

        [SerializeField]
        private bool blocksRaycastsField = true;

        public float alpha
        {
            get => alphaField;
            set => alphaField = Mathf.Clamp01(value);
        }

        public bool interactable
        {
            get => interactableField;
            set => interactableField = value;
        }

        public bool blocksRaycasts
        {
            get => blocksRaycastsField;
            set => blocksRaycastsField = value;
        }
    }
}
