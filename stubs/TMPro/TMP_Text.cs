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

        // No text layout runs: a line is fontSize high and a character half as wide.
        public Vector2 GetRenderedValues()
        {
            string[] lines = text.Split('\n');
            return new Vector2(System.Linq.Enumerable.Max(lines, line => line.Length) * fontSize / 2f, lines.Length * fontSize);
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
