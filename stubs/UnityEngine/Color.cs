// Stand-in for the Unity engine (UnityEngine): Color.
namespace UnityEngine
{
    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a = 1f)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white => new Color(1f, 1f, 1f);

        public static Color black => new Color(0f, 0f, 0f);

        public static Color gray => new Color(0.5f, 0.5f, 0.5f);

        public static Color red => new Color(1f, 0f, 0f);

        public static Color green => new Color(0f, 1f, 0f);

        public static Color blue => new Color(0f, 0f, 1f);

        public static Color yellow => new Color(1f, 0.92156863f, 0.015686275f);

        public static Color magenta => new Color(1f, 0f, 1f);

        public static Color clear => new Color(0f, 0f, 0f, 0f);

        /// <summary>
        /// Compares every channel exactly, whereas Unity's == counts colours that differ only by a
        /// tiny amount as equal.
        /// </summary>
        public static bool operator ==(Color x, Color y) => x.r == y.r && x.g == y.g && x.b == y.b && x.a == y.a;

        public static bool operator !=(Color x, Color y) => !(x == y);

        public override bool Equals(object other) => other is Color color && this == color;

        public override int GetHashCode() => (r, g, b, a).GetHashCode();

        public override string ToString() => $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
    }
}
