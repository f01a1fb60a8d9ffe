// Stand-in for the Unity engine's immediate-mode GUI (UnityEngine is a host program that can't run
// here). Nothing is drawn: each OnGUI pass records its controls, and host/ prints them and presses
// a button on the next pass.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter }

    public class GUIContent
    {
        public string text;

        public GUIContent(string text) { this.text = text; }
    }

    public class GUIStyleState { }

    public class GUIStyle
    {
        const float lineHeight = 20f;

        public string name;
        public GUIStyleState normal = new GUIStyleState();
        public GUIStyleState onHover = new GUIStyleState();
        public GUIStyleState onNormal = new GUIStyleState();
        public TextAnchor alignment;
        public float fixedWidth;

        public GUIStyle(string name) { this.name = name; }

        /// <summary>
        /// Here the height is 20 per text line, whatever the width or the style's font, so a text
        /// with one newline gives 40. Unity measures the text with the style and wraps it to the
        /// width where the style wraps.
        /// </summary>
        public float CalcHeight(GUIContent content, float width)
        {
            return lineHeight * ((content.text ?? string.Empty).Split('\n').Length);
        }
    }

    public class GUISkin : Object
    {
        readonly Dictionary<string, GUIStyle> styles = new Dictionary<string, GUIStyle>();

        public GUIStyle button { get { return GetStyle("button"); } }
        public GUIStyle label { get { return GetStyle("label"); } }
        public GUIStyle textField { get { return GetStyle("textfield"); } }

        public GUIStyle GetStyle(string styleName)
        {
            string key = styleName.ToLowerInvariant();
            GUIStyle style;
            if (!styles.TryGetValue(key, out style))
                styles[key] = style = new GUIStyle(styleName);
            return style;
        }
    }

    public static class GUI
    {
        public delegate void WindowFunction(int id);

        internal sealed class Control
        {
            public string kind, text;
            public int depth;
        }

        static readonly GUISkin defaultSkin = new GUISkin { name = "default" };
        static GUISkin currentSkin;
        static int depth;

        /// <summary>The controls of the pass running now, in order.</summary>
        internal static List<Control> controls = new List<Control>();
        /// <summary>The button to press on this pass: by caption, or by its 1-based number.</summary>
        internal static string pressCaption;
        internal static int pressNumber;
        /// <summary>What the next TextArea returns.</summary>
        internal static string typedText;

        public static GUISkin skin { get { return currentSkin ?? defaultSkin; } set { currentSkin = value; } }
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static Color color { get; set; } = new Color(1, 1, 1, 1);

        /// <summary>Each OnGUI call starts with the default skin, matrix and color, as in Unity.</summary>
        internal static void ResetState()
        {
            currentSkin = null;
            matrix = Matrix4x4.identity;
            color = new Color(1, 1, 1, 1);
        }

        static Control add(string kind, string text)
        {
            Control c = new Control { kind = kind, text = text ?? string.Empty, depth = depth };
            controls.Add(c);
            return c;
        }

        public static bool Button(Rect position, string text) { return Button(position, text, skin.button); }

        public static bool Button(Rect position, string text, GUIStyle style)
        {
            add("button", text);
            // Unity returns true when a click is released inside the rect. Here the press goes to
            // the control whose 1-based place in this pass's list (labels and boxes counted)
            // equals pressNumber, or else to the first whose caption equals pressCaption. Both are
            // then cleared, so a press is used once.
            bool pressed = pressNumber > 0 ? pressNumber == controls.Count : pressCaption != null && pressCaption == text;
            if (pressed)
            {
                pressNumber = 0;
                pressCaption = null;
            }
            return pressed;
        }

        public static void Label(Rect position, string text) { add("label", text); }

        public static void Box(Rect position, string text) { add("box", text); }

        public static string TextArea(Rect position, string text, GUIStyle style)
        {
            string value = typedText ?? text;
            typedText = null;
            add("text area", value);
            return value;
        }

        public static void DrawTexture(Rect position, Texture image)
        {
            add("texture", image ? string.Format("{0} {1}x{2}", image.name, image.width, image.height).Trim() : "none");
        }

        public static Rect ModalWindow(int id, Rect clientRect, WindowFunction func, string text)
        {
            add("window", text);
            depth++;
            func(id);
            depth--;
            return clientRect;
        }

        /// <summary>Returns the scroll position it is given, clamped to the content as Unity does.</summary>
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
        {
            add("scroll view", string.Empty);
            depth++;
            float maxX = System.Math.Max(0, viewRect.width - position.width);
            float maxY = System.Math.Max(0, viewRect.height - position.height);
            return new Vector2(System.Math.Clamp(scrollPosition.x, 0, maxX), System.Math.Clamp(scrollPosition.y, 0, maxY));
        }

        public static void EndScrollView() { depth--; }
    }
}
