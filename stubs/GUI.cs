// Stand-in for the Unity engine: immediate-mode GUI. It draws nothing; it records each control of the frame for the host.
using System.Collections.Generic;

namespace UnityEngine
{
    public class GUISkin : Object { }

    public class GUIContent
    {
        public string text;
        public Texture image;
        public string tooltip;

        public GUIContent(string text, Texture image, string tooltip) { this.text = text; this.image = image; this.tooltip = tooltip; }
    }

    public static class GUI
    {
        // Stand-in: a control drawn in the last OnGUI pass.
        public class Control
        {
            public string kind;
            public Rect rect;
            public GUIContent content;
            public bool on;
        }

        public static readonly List<Control> drawn = new List<Control>();

        public static GUISkin skin { get; set; }
        public static Color color { get; set; }
        public static string tooltip { get; set; }

        internal static void Begin()
        {
            drawn.Clear();
            tooltip = string.Empty;
        }

        // GUI points count y from the top.
        static bool IsUnderMouse(Rect rect) { return rect.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y)); }

        /// <summary>
        /// A click counts when the mouse button comes up inside the rect, wherever it went down,
        /// unlike Unity, where the press must also start on that control.
        /// </summary>
        static bool Draw(string kind, Rect rect, GUIContent content)
        {
            drawn.Add(new Control { kind = kind, rect = rect, content = content });
            if (!string.IsNullOrEmpty(content.tooltip) && IsUnderMouse(rect)) tooltip = content.tooltip;
            return Input.GetMouseButtonUp(0) && IsUnderMouse(rect);
        }

        public static void Label(Rect position, string text) { Draw("Label", position, new GUIContent(text, null, null)); }
        public static void Label(Rect position, Texture image) { Draw("Label", position, new GUIContent(string.Empty, image, null)); }
        public static void Label(Rect position, GUIContent content) { Draw("Label", position, content); }
        public static void Box(Rect position, string text) { Draw("Box", position, new GUIContent(text, null, null)); }

        /// <summary>
        /// Returns the text unchanged, so typing never edits it, unlike Unity.
        /// </summary>
        public static string TextArea(Rect position, string text)
        {
            Draw("TextArea", position, new GUIContent(text, null, null));
            return text;
        }

        public static bool Button(Rect position, string text) { return Draw("Button", position, new GUIContent(text, null, null)); }

        public static bool Toggle(Rect position, bool value, GUIContent content)
        {
            var on = Draw("Toggle", position, content) ? !value : value;
            drawn[drawn.Count - 1].on = on;
            return on;
        }
    }
}
