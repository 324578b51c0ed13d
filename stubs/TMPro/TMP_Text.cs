// Stand-in for TextMesh Pro (TMPro): TMP_Text and TextMeshProUGUI, text components that hold what they show.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : MaskableGraphic
    {
        [SerializeField]
        private string textField = "";

        [SerializeField]
        private float fontSizeField = 36f;

        public virtual string text
        {
            get => textField;
            set => textField = value;
        }

        public float fontSize
        {
            get => fontSizeField;
            set => fontSizeField = value;
        }

        public Vector4 margin { get; set; }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
