// Stand-in for the Unity engine (UnityEngine.UI): Scrollbar, a position held between 0 and 1.
namespace UnityEngine.UI
{
    public class Scrollbar : Selectable
    {
        [SerializeField]
        private float valueField;

        public float value
        {
            get => valueField;
            set => valueField = Mathf.Clamp01(value);
        }
    }
}
