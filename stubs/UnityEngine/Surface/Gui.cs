// Stand-in for the engine's immediate-mode GUI, GUIText, GUITexture and Gizmos: values are kept, nothing is drawn; a text
// label is shown as a log line when the text at its place changes.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUI
    {
        internal static readonly Dictionary<Rect, string> labels = new Dictionary<Rect, string>();

        public static int depth { get; set; }

        public static void Label(Rect position, string text)
        {
            string shown;
            if (!labels.TryGetValue(position, out shown) || shown != text)
            {
                labels[position] = text;
                Debug.Log("[GUI] " + text);
            }
        }

        public static void Label(Rect position, Texture image, GUIStyle style)
        {
        }
    }

    public class GUIStyle
    {
        public GUIStyleState normal { get; set; } = new GUIStyleState();
    }

    public class GUIStyleState
    {
        public Texture2D background { get; set; }
    }

    public class GUIText : Behaviour
    {
        public string text { get; set; }
        public Color color { get; set; } = Color.white;
        public int fontSize { get; set; }
        public Vector2 pixelOffset { get; set; }
    }

    public class GUITexture : Behaviour
    {
        public Color color { get; set; } = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        public Rect pixelInset { get; set; }

        public bool HitTest(Vector3 screenPosition)
        {
            // Tests against pixelInset alone, ignoring the transform's position and scale that
            // Unity adds to place the texture on screen.
            Rect r = pixelInset;
            return screenPosition.x >= r.x && screenPosition.x < r.x + r.width
                && screenPosition.y >= r.y && screenPosition.y < r.y + r.height;
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawIcon(Vector3 center, string name, bool allowScaling)
        {
        }
    }
}
