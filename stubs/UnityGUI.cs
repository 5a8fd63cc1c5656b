// Stand-in for Unity's immediate GUI (UnityEngine.GUI): records every control of a frame with its
// screen rect, text and state, and lets the control under a clicked point answer as Unity's does.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class GUIStyleState
    {
        public Color textColor = Color.white;
    }

    public class GUIStyle
    {
        public string name = string.Empty;
        public int fontSize;
        public TextAnchor alignment;
        public GUIStyleState normal = new GUIStyleState();
        /// <summary>
        /// Gives a new style that carries only the name, unlike Unity, which looks that name up in
        /// the current skin.
        /// </summary>
        public static implicit operator GUIStyle(string name) { return new GUIStyle { name = name }; }
    }

    public class GUISkin : Object
    {
        public GUIStyle label = new GUIStyle();
    }

    /// <summary>One control drawn in a frame, as the player shows it.</summary>
    public sealed class GUIControl
    {
        public string kind, text, state, skin;
        public Rect rect;
        public override string ToString() { return kind + " " + rect + " '" + text + "'" + (state == null ? "" : " " + state) + (skin == null ? "" : " [" + skin + "]"); }
    }

    public static class GUI
    {
        static GUISkin current;
        static GUISkin defaultSkin = new GUISkin { name = "default" };
        static List<GUIControl> drawing = new List<GUIControl>();
        static Vector2? click;
        static float clickX;

        public static Matrix4x4 matrix = Matrix4x4.identity;
        public static GUISkin skin { get { return current ?? defaultSkin; } set { current = value; } }

        /// <summary>The controls of the last whole frame.</summary>
        public static List<GUIControl> Controls = new List<GUIControl>();

        /// <summary>The player's side: a click at a screen point, answered in the next frame.</summary>
        public static void Click(float x, float y) { click = new Vector2(x, y); }

        internal static void BeginFrame() { drawing = new List<GUIControl>(); }

        internal static void EndFrame()
        {
            Controls = drawing;
            click = null;
        }

        static bool Draw(string kind, Rect position, string text, string state)
        {
            var rect = matrix.ToScreen(position);
            drawing.Add(new GUIControl { kind = kind, rect = rect, text = text, state = state, skin = current == null ? null : current.name });
            if (click == null || !rect.Contains(click.Value)) return false;
            clickX = (click.Value.x - rect.x) / rect.width;
            click = null;
            return true;
        }

        public static void Label(Rect position, string text) { Draw("Label", position, text, null); }
        /// <summary>
        /// The style argument is ignored in this stub, unlike Unity, which draws the label with it;
        /// Box and Button taking a style ignore it too.
        /// </summary>
        public static void Label(Rect position, string text, GUIStyle style) { Draw("Label", position, text, null); }
        public static void Box(Rect position, string text, GUIStyle style) { Draw("Box", position, text, null); }
        public static void Box(Rect position, Texture image, GUIStyle style) { Draw("Box", position, image == null ? "" : image.name, "image"); }
        public static bool Button(Rect position, string text) { return Draw("Button", position, text, null); }
        public static bool Button(Rect position, string text, GUIStyle style) { return Draw("Button", position, text, null); }

        public static bool Toggle(Rect position, bool value, string text)
        {
            return Draw("Toggle", position, text, value ? "on" : "off") ? !value : value;
        }

        public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount)
        {
            var rows = (texts.Length + xCount - 1) / xCount;
            var w = position.width / xCount;
            var h = position.height / rows;
            var answer = selected;
            for (var i = 0; i < texts.Length; i++)
                if (Draw("SelectionGrid", new Rect(position.x + i % xCount * w, position.y + i / xCount * h, w, h), texts[i], i == selected ? "selected" : "unselected"))
                    answer = i;
            return answer;
        }

        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
        {
            return Draw("HorizontalSlider", position, value.ToString("0.00"), null) ? leftValue + clickX * (rightValue - leftValue) : value;
        }
    }
}
