// Stand-in for the Unity engine's immediate-mode GUI (UnityEngine namespace): each OnGUI pass records
// what it draws, and a button, toggle or slider answers the tap that the input holds for that frame.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum EventType { Repaint }

    /// <summary>The event of the OnGUI pass: the stand-in runs one pass a frame, which draws as the repaint does.</summary>
    public class Event
    {
        public EventType type { get; private set; }
        public static Event current { get; } = new Event { type = EventType.Repaint };
    }

    public class GUIStyleState
    {
        public Texture2D background { get; set; }
        public Color textColor { get; set; } = Color.white;
    }

    public class GUIStyle
    {
        public string name { get; set; } = string.Empty;
        public GUIStyleState normal { get; } = new GUIStyleState();
        public GUIStyleState hover { get; } = new GUIStyleState();
        public GUIStyleState active { get; } = new GUIStyleState();
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
        public Vector2 contentOffset { get; set; }
        public float fixedWidth { get; set; }
        public float fixedHeight { get; set; }
    }

    public class GUISkin : Object
    {
        public GUIStyle horizontalSlider { get; } = new GUIStyle { name = "horizontalslider" };
        public GUIStyle horizontalSliderThumb { get; } = new GUIStyle { name = "horizontalsliderthumb" };
    }

    /// <summary>One thing an OnGUI pass drew, in screen coordinates from the top left.</summary>
    public class GUIRecord
    {
        public string kind, text, style;
        public Rect rect;
        public override string ToString()
        {
            return kind + " " + rect + (string.IsNullOrEmpty(text) ? "" : " \"" + text + "\"") + (string.IsNullOrEmpty(style) ? "" : " [" + style + "]");
        }
    }

    public static class GUI
    {
        public delegate void WindowFunction(int id);
        static List<GUIRecord> current = new List<GUIRecord>();
        static Vector2 offset;
        static bool clickUsed;
        /// <summary>What the last finished OnGUI pass drew.</summary>
        public static List<GUIRecord> drawn { get; private set; } = new List<GUIRecord>();
        public static Color color { get; set; } = Color.white;
        public static GUISkin skin { get; set; }

        internal static void BeginPass() { current = new List<GUIRecord>(); offset = Vector2.zero; clickUsed = false; }
        internal static void EndPass() { drawn = current; }
        internal static void Reset() { current = new List<GUIRecord>(); drawn = current; skin = null; color = Color.white; }

        static Rect Record(string kind, Rect r, string text, GUIStyle style)
        {
            Rect abs = new Rect(r.x + offset.x, r.y + offset.y, r.width, r.height);
            current.Add(new GUIRecord { kind = kind, rect = abs, text = text, style = style == null ? null : style.name });
            return abs;
        }

        /// <summary>The tap of this frame in GUI coordinates, if it falls in the rect and no control took it.</summary>
        static bool Hit(Rect abs, out Vector2 point)
        {
            point = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
            if (clickUsed || !Input.GetMouseButtonDown(0) || !abs.Contains(point)) return false;
            clickUsed = true;
            return true;
        }

        public static bool Button(Rect position, string text, GUIStyle style)
        {
            Vector2 p;
            return Hit(Record("Button", position, text, style), out p);
        }
        public static bool Toggle(Rect position, bool value, string text, GUIStyle style)
        {
            Vector2 p;
            return Hit(Record("Toggle", position, text, style), out p) ? !value : value;
        }
        public static void Label(Rect position, string text, GUIStyle style) { Record("Label", position, text, style); }
        public static void DrawTexture(Rect position, Texture image) { Record("Texture", position, image == null ? null : image.name, null); }
        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
        {
            Vector2 p;
            Rect abs = Record("Slider", position, value.ToString("0.00"), skin == null ? null : skin.horizontalSlider);
            if (!Hit(abs, out p)) return value;
            return leftValue + (rightValue - leftValue) * Mathf.Clamp01((p.x - abs.x) / abs.width);
        }
        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text, GUIStyle style)
        {
            Record("Window", clientRect, text, style);
            Vector2 saved = offset;
            offset = new Vector2(saved.x + clientRect.x, saved.y + clientRect.y);
            func(id);
            offset = saved;
            return clientRect;
        }

        /// <summary>The centre, in screen coordinates from the bottom left, of the first drawn control with this text or style name.</summary>
        public static Vector2? Find(string textOrStyle)
        {
            GUIRecord r = drawn.FirstOrDefault(x => (x.kind == "Button" || x.kind == "Toggle" || x.kind == "Slider")
                && (x.text == textOrStyle || x.style == textOrStyle));
            if (r == null) return null;
            return new Vector2(r.rect.x + r.rect.width / 2f, Screen.height - (r.rect.y + r.rect.height / 2f));
        }
    }
}
