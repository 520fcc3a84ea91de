// Stands in for Unity's immediate-mode GUI (GUI, GUILayout, GUIStyle, GUIContent, GUISkin): nothing is drawn; GUI.Label keeps its last text.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Nothing is drawn here: GUI.Label only records its text in lastLabel, every Button returns
    /// false, and Window, BeginScrollView and TextArea hand back the value they were given.
    /// </summary>
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class GUIContent
    {
        public string text = "";
        public string tooltip = "";

        public GUIContent() { }
        public GUIContent(string text) { this.text = text ?? ""; }
    }

    [Serializable]
    public class GUIStyleState
    {
        public Color textColor = Color.black;
    }

    [Serializable]
    public class GUIStyle
    {
        public string name = "";
        public GUIStyleState normal = new GUIStyleState();
        public TextAnchor alignment;
        public int fontSize;

        public GUIStyle() { }

        // A rough measure: 7 pixels a character (scaled by fontSize), one 20-pixel line.
        public Vector2 CalcSize(GUIContent content)
        {
            float scale = fontSize > 0 ? fontSize / 13f : 1f;
            return new Vector2(((content != null ? content.text.Length : 0) * 7f + 12f) * scale, 20f * scale);
        }
    }

    public class GUISkin
    {
        /// <summary>
        /// Each call returns a new default GUIStyle carrying the given name, whatever the name;
        /// Unity instead looks the style up in the skin.
        /// </summary>
        public GUIStyle GetStyle(string styleName) { return new GUIStyle { name = styleName }; }
    }

    public sealed class GUILayoutOption
    {
        internal GUILayoutOption() { }
    }

    public static class GUI
    {
        // The text of the last GUI.Label drawn, for the host to read.
        public static string lastLabel;

        public static Color color = Color.white;
        public static GUISkin skin = new GUISkin();

        public delegate void WindowFunction(int id);

        public static void Label(Rect position, string text, GUIStyle style) { lastLabel = text; }
        public static bool Button(Rect position, string text) { return false; }
        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text) { return clientRect; }

        internal static void ResetState()
        {
            lastLabel = null;
            color = Color.white;
        }
    }

    public static class GUILayout
    {
        public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
        public static void EndScrollView() { }
        public static void Label(string text, params GUILayoutOption[] options) { }
        public static string TextArea(string text, params GUILayoutOption[] options) { return text; }
        public static bool Button(string text, params GUILayoutOption[] options) { return false; }
        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return false; }
    }
}
