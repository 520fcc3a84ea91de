// The page's calls and the input devices, one text line each, as the player reads them from standard input.
using System;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Commands
{
    /// <summary>
    /// Runs one line: `wait s`, `dump [object]`, `mouse x y`, `point object`, `press [0|1]`,
    /// `release [0|1]`, `keydown key`, `keyup key`, `axis name value`, `overui true|false`,
    /// `click object`, `type object text`, or `object method [argument]` (SendMessage, as the page sends it).
    /// Every line but wait and dump is followed by one frame, so its edge is seen.
    /// </summary>
    public static void Run(string line)
    {
        line = line.Trim();
        if (line.Length == 0 || line.StartsWith("#"))
            return;
        string[] p = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        string rest = line.Substring(p[0].Length).Trim();
        try
        {
            switch (p[0])
            {
                case "wait": PlayerHost.Run(Number(p[1])); return;
                case "dump": Player.Print(Dump(rest.Length > 0 ? rest : null)); return;
                case "mouse": Input.SetMousePosition(new Vector3(Number(p[1]), Number(p[2]), 0)); break;
                case "point": Input.SetMousePosition(ScreenPoint(Find(rest))); break;
                case "press":
                case "release": Input.SetMouseButton(p.Length > 1 ? int.Parse(p[1]) : 0, p[0] == "press"); break;
                case "keydown":
                case "keyup": Input.SetKey((KeyCode)Enum.Parse(typeof(KeyCode), p[1], true), p[0] == "keydown"); break;
                case "axis":
                    int cut = rest.LastIndexOf(' ');
                    Input.SetAxis(rest.Substring(0, cut).Trim(), Number(rest.Substring(cut + 1)));
                    break;
                case "overui": EventSystem.pointerOverUI = bool.Parse(p[1]); break;
                case "enter": Pointer<IPointerEnterHandler>(Find(rest), (h, e) => h.OnPointerEnter(e)); break;
                case "exit": Pointer<IPointerExitHandler>(Find(rest), (h, e) => h.OnPointerExit(e)); break;
                case "down": Pointer<IPointerDownHandler>(Find(rest), (h, e) => h.OnPointerDown(e)); break;
                case "up": Pointer<IPointerUpHandler>(Find(rest), (h, e) => h.OnPointerUp(e)); break;
                case "drag": Pointer<IBeginDragHandler>(Find(rest), (h, e) => h.OnBeginDrag(e)); break;
                case "click": Pointer<IPointerClickHandler>(Find(rest), (h, e) => h.OnPointerClick(e)); break;
                case "type": Type(Find(p[1]), p.Length > 2 ? p[2] : ""); break;
                default: Send(Find(p[0]), p[1], p.Length > 2 ? p[2] : null); break;
            }
        }
        catch (Exception e)
        {
            if (e is TargetInvocationException && e.InnerException != null)
                e = e.InnerException;
            Debug.LogException(e);
        }
        PlayerHost.Frame();
    }

    /// <summary>
    /// SendMessage with the text turned into the type of the method's one parameter.
    /// </summary>
    public static void Send(GameObject go, string method, string argument)
    {
        if (argument == null)
        {
            go.SendMessage(method);
            return;
        }
        object value = argument;
        foreach (MonoBehaviour m in go.GetComponents<MonoBehaviour>())
            foreach (MethodInfo mi in m.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (mi.Name == method && mi.GetParameters().Length == 1)
                    value = ToType(argument, mi.GetParameters()[0].ParameterType);
        go.SendMessage(method, value);
    }

    /// <summary>
    /// A pointer event at the pointer (click, enter, exit, down, up or begin drag), as the event
    /// system hands it to the object's handlers of that interface (a Button's onClick, a Toggle
    /// flipped, when it is active and interactable).
    /// </summary>
    public static void Pointer<T>(GameObject go, Action<T, PointerEventData> handle) where T : IEventSystemHandler
    {
        T[] handlers = go.GetComponents<T>();
        if (handlers.Length == 0)
            throw new ArgumentException(go.name + " has no " + typeof(T).Name);
        PointerEventData data = new PointerEventData(EventSystem.current);
        data.position = Input.mousePosition;
        foreach (T h in handlers)
            handle(h, data);
    }

    /// <summary>
    /// Typing into that object's InputField: its text set, then its end-edit event raised, as when
    /// the user leaves the field.
    /// </summary>
    public static void Type(GameObject go, string text)
    {
        InputField f = go.GetComponent<InputField>();
        if (f == null)
            throw new ArgumentException(go.name + " has no InputField");
        f.text = text;
        f.onEndEdit.Invoke(f.text);
    }

    /// <summary>
    /// Where the object is on screen: a UI object's own position, else the centre of its
    /// collider (or renderer) through the main camera.
    /// </summary>
    public static Vector3 ScreenPoint(GameObject go)
    {
        if (go.GetComponent<RectTransform>() != null)
            return go.transform.position;
        Collider c = go.GetComponentInChildren<Collider>();
        Renderer r = go.GetComponentInChildren<Renderer>();
        Vector3 w = c != null ? c.bounds.center : r != null ? r.bounds.center : go.transform.position;
        Vector3 s = Camera.main.WorldToScreenPoint(w);
        return new Vector3(s.x, s.y, 0);
    }

    public static GameObject Find(string name)
    {
        GameObject go = GameObject.Find(name);
        if (go == null)
            throw new ArgumentException("no active object named '" + name + "'");
        return go;
    }

    /// <summary>
    /// The active objects under that object (or every root) as a tree: name, world position,
    /// components and any Text; then the last GUI label drawn.
    /// </summary>
    public static string Dump(string name = null)
    {
        StringBuilder sb = new StringBuilder();
        if (name != null)
            Tree(Find(name).transform, 0, sb);
        else
            foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
                if (t.parent == null)
                    Tree(t, 0, sb);
        if (GUI.lastLabel != null)
            sb.Append("GUI ").AppendLine(GUI.lastLabel);
        return sb.ToString().TrimEnd();
    }

    static void Tree(Transform t, int depth, StringBuilder sb)
    {
        if (!t.gameObject.activeSelf)
            return;
        Vector3 p = t.position;
        sb.Append(' ', depth * 2).Append(t.name).Append(string.Format(CultureInfo.InvariantCulture, " ({0:0.##}, {1:0.##}, {2:0.##}) [", p.x, p.y, p.z));
        string sep = "";
        foreach (Component c in t.GetComponents<Component>())
            if (!(c is Transform))
            {
                sb.Append(sep).Append(c.GetType().Name);
                sep = ", ";
            }
        sb.Append(']');
        Text text = t.GetComponent<Text>();
        if (text != null && !string.IsNullOrEmpty(text.text))
            sb.Append(" \"").Append(text.text).Append('"');
        sb.AppendLine();
        for (int i = 0; i < t.childCount; i++)
            Tree(t.GetChild(i), depth + 1, sb);
    }

    static object ToType(string s, Type t)
    {
        if (t == typeof(string) || t == typeof(object))
            return s;
        if (t.IsEnum)
            return Enum.Parse(t, s, true);
        if (t == typeof(bool))
            return s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase);
        return Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
    }

    static float Number(string s)
    {
        return float.Parse(s, CultureInfo.InvariantCulture);
    }
}
