// Stand-in for the Unity engine (UnityEngine.UI): Image, RawImage and Text, graphics that hold what they show.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        [SerializeField]
        private Sprite spriteField;

        [SerializeField]
        private float fillAmountField = 1f;

        public Sprite sprite
        {
            get => spriteField;
            set => spriteField = value;
        }

        // The sprite shown in place of sprite while it is set.
        public Sprite overrideSprite { get; set; }

        public float fillAmount
        {
            get => fillAmountField;
            set => fillAmountField = Mathf.Clamp01(value);
        }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField]
        private Texture textureField;

        public Texture texture
        {
            get => textureField;
            set => textureField = value;
        }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField]
        private string textField = "";

        public virtual string text
        {
            get => textField;
            set => textField = value;
        }
    }
}
