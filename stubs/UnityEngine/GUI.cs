// Stands in for Unity's immediate-mode GUI (GUI, GUILayout, GUIStyle, GUIContent, GUISkin): nothing is drawn; GUI.Label keeps its last text.
using System;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class GUIContent
    {
        public string text = "";
        public Texture image;
        public string tooltip = "";

        public GUIContent() { }
        public GUIContent(string text) { this.text = text ?? ""; }
    }

    [Serializable]
    public class GUIStyleState
    {
        public Color textColor = Color.black;
        public Texture2D background;
    }

    [Serializable]
    public class GUIStyle
    {
        public string name = "";
        public GUIStyleState normal = new GUIStyleState();
        public TextAnchor alignment;
        public int fontSize;
        public bool wordWrap;

        public GUIStyle() { }

        public GUIStyle(GUIStyle other)
        {
            name = other.name;
            normal = new GUIStyleState { textColor = other.normal.textColor, background = other.normal.background };
            alignment = other.alignment;
            fontSize = other.fontSize;
            wordWrap = other.wordWrap;
        }

        // A rough measure: 7 pixels a character (scaled by fontSize), one 20-pixel line.
        public Vector2 CalcSize(GUIContent content)
        {
            float scale = fontSize > 0 ? fontSize / 13f : 1f;
            return new Vector2(((content != null ? content.text.Length : 0) * 7f + 12f) * scale, 20f * scale);
        }
    }

    public class GUISkin
    {
        public GUIStyle GetStyle(string styleName) { return new GUIStyle { name = styleName }; }
        public GUIStyle label { get { return GetStyle("label"); } }
        public GUIStyle button { get { return GetStyle("button"); } }
        public GUIStyle box { get { return GetStyle("box"); } }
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
        public static int depth;
        public static GUISkin skin = new GUISkin();

        public delegate void WindowFunction(int id);

        public static void Label(Rect position, string text) { lastLabel = text; }
        public static void Label(Rect position, string text, GUIStyle style) { lastLabel = text; }
        public static void Label(Rect position, GUIContent content) { lastLabel = content != null ? content.text : null; }
        public static void Label(Rect position, GUIContent content, GUIStyle style) { lastLabel = content != null ? content.text : null; }
        public static void Box(Rect position, string text) { }
        public static void Box(Rect position, string text, GUIStyle style) { }
        public static void DrawTexture(Rect position, Texture image) { }
        public static bool Button(Rect position, string text) { return false; }
        public static bool Button(Rect position, string text, GUIStyle style) { return false; }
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
        public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
        public static void EndScrollView() { }
        public static void Label(string text, params GUILayoutOption[] options) { }
        public static string TextArea(string text, params GUILayoutOption[] options) { return text; }
        public static string TextField(string text, params GUILayoutOption[] options) { return text; }
        public static bool Button(string text, params GUILayoutOption[] options) { return false; }
        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return false; }
    }
}
