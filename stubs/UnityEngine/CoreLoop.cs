// Stand-in for Unity's player loop: script messages, coroutines and yield instructions, Invoke, destroy and scene loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_predicate;
        public WaitUntil(Func<bool> predicate) { m_predicate = predicate; }
        public override bool keepWaiting { get { return !m_predicate(); } }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { Frame, Time, EndOfFrame, Routine, Custom }
        internal MonoBehaviour m_owner;
        internal IEnumerator m_routine;
        internal string m_methodName;
        internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal Wait m_wait;
        internal int m_frame;
        internal float m_time;
        internal CustomYieldInstruction m_custom;
        internal readonly List<Coroutine> m_waiters = new List<Coroutine>();
        internal bool m_done;
        internal Coroutine() { }
    }

    internal sealed class InvokeEntry
    {
        public MonoBehaviour owner;
        public string method;
        public float time;
    }

    internal static class Engine
    {
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<MonoBehaviour> pendingStarts = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        internal static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
        internal static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        internal static int pendingScene = -1;
        internal static bool inReset, dirty;
        static readonly Dictionary<(Type, string, int), MethodInfo> s_methods = new Dictionary<(Type, string, int), MethodInfo>();
        static readonly Assembly s_engine = typeof(Engine).Assembly;

        // ---- messages ----
        internal static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            MethodInfo found;
            if (s_methods.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == argCount && !m.IsGenericMethodDefinition) { found = m; break; }
                if (found != null) break;
            }
            s_methods[key] = found;
            return found;
        }
        internal static void LogException(Exception e)
        {
            if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            Debug.Emit("[Exception] " + e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }
        // Calls a parameterless message; returns its result (for IEnumerator Start).
        internal static object Call(MonoBehaviour mb, string name)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, 0);
            if (m == null) return null;
            try { return m.Invoke(mb, null); }
            catch (Exception e) { LogException(e); return null; }
        }
        internal static bool CallMessage(MonoBehaviour mb, string name, object value)
        {
            MethodInfo m = null;
            if (value != null)
            {
                m = FindMethod(mb.GetType(), name, 1);
                if (m != null && !m.GetParameters()[0].ParameterType.IsInstanceOfType(value)) m = null;
            }
            if (m == null) m = FindMethod(mb.GetType(), name, 0);
            if (m == null && value == null)
            {
                m = FindMethod(mb.GetType(), name, 1);
                if (m != null && m.GetParameters()[0].ParameterType.IsValueType) m = null;
            }
            if (m == null) return false;
            try { m.Invoke(mb, m.GetParameters().Length == 1 ? new object[] { value } : null); }
            catch (Exception e) { LogException(e); }
            return true;
        }

        // ---- life cycle ----
        internal static void Wake(MonoBehaviour mb)
        {
            if (!Object.Alive(mb)) return;
            // This stub runs Awake on the first call even when the GameObject is inactive, as
            // happens when EnabledChanged enables a component on an inactive object, whereas Unity
            // calls Awake only once the GameObject is active.
            if (!mb.m_awoken)
            {
                mb.m_awoken = true;
                Call(mb, "Awake");
            }
            if (Object.Alive(mb) && mb.m_enabled && !mb.m_live && mb.m_gameObject.activeInHierarchy)
            {
                mb.m_live = true;
                Call(mb, "OnEnable");
                if (!mb.m_started && !pendingStarts.Contains(mb)) pendingStarts.Add(mb);
            }
        }
        static void Sleep(MonoBehaviour mb, bool stopCoroutines)
        {
            if (mb.m_live)
            {
                mb.m_live = false;
                Call(mb, "OnDisable");
            }
            if (stopCoroutines) StopCoroutines(mb, c => true);
        }
        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (mb.m_enabled) Wake(mb);
            else Sleep(mb, false);
        }
        // g and its descendants; with activeOnly, descendants that are inactive themselves are left out.
        static void Subtree(GameObject g, List<GameObject> into, bool activeOnly)
        {
            into.Add(g);
            foreach (Transform c in g.m_transform.m_children)
                if (!activeOnly || c.m_gameObject.m_activeSelf) Subtree(c.m_gameObject, into, activeOnly);
        }
        // Called after activeSelf or the parent changed; wasActive is activeInHierarchy before the change.
        internal static void ActivationChanged(GameObject g, bool wasActive)
        {
            bool now = g.activeInHierarchy;
            if (now == wasActive) return;
            List<GameObject> list = new List<GameObject>();
            Subtree(g, list, true);
            foreach (GameObject o in list)
                foreach (Component c in o.m_components.ToArray())
                    if (c is MonoBehaviour mb && Object.Alive(mb))
                    {
                        if (now && o.activeInHierarchy) Wake(mb);
                        else if (!now) Sleep(mb, true);
                    }
        }

        // ---- destroy ----
        internal static void DestroyNow(Object obj)
        {
            if (!Object.Alive(obj)) return;
            dirty = true;
            if (obj is GameObject g)
            {
                List<GameObject> list = new List<GameObject>();
                Subtree(g, list, false);
                if (!inReset)
                {
                    foreach (GameObject o in list)
                        foreach (Component c in o.m_components.ToArray())
                            if (c is MonoBehaviour mb && Object.Alive(mb)) Sleep(mb, true);
                    foreach (GameObject o in list)
                        foreach (Component c in o.m_components.ToArray())
                            if (c is MonoBehaviour mb && Object.Alive(mb) && mb.m_awoken) Call(mb, "OnDestroy");
                }
                if (g.m_transform.m_parent != null) g.m_transform.m_parent.m_children.Remove(g.m_transform);
                foreach (GameObject o in list)
                {
                    foreach (Component c in o.m_components) c.m_destroyed = true;
                    o.m_destroyed = true;
                }
            }
            else if (obj is Component c)
            {
                if (c is Transform)
                {
                    Debug.LogError("Destroying the Transform component is not permitted; destroy the GameObject instead.");
                    return;
                }
                if (c is MonoBehaviour mb && !inReset)
                {
                    Sleep(mb, true);
                    if (mb.m_awoken) Call(mb, "OnDestroy");
                }
                if (c.m_gameObject != null) c.m_gameObject.m_components.Remove(c);
                c.m_destroyed = true;
            }
            else obj.m_destroyed = true;
        }

        internal static Transform ReplaceTransform(GameObject g, Type type)
        {
            Transform old = g.m_transform;
            g.m_components.Remove(old);
            Transform t = g.AttachTransform(type);
            t.m_localPosition = old.m_localPosition;
            t.m_localRotation = old.m_localRotation;
            t.m_localScale = old.m_localScale;
            if (old.m_parent != null)
            {
                int i = old.m_parent.m_children.IndexOf(old);
                old.m_parent.m_children[i] = t;
                t.m_parent = old.m_parent;
            }
            foreach (Transform c in old.m_children) { c.m_parent = t; t.m_children.Add(c); }
            old.m_children.Clear();
            old.m_parent = null;
            old.m_destroyed = true;
            dirty = true;
            return t;
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (!owner.m_gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine();
            c.m_owner = owner;
            c.m_routine = routine;
            c.m_methodName = methodName;
            c.m_stack.Push(routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }
        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine c in coroutines) if (c.m_owner == (object)owner && !c.m_done && match(c)) c.m_done = true;
        }
        static void Finish(Coroutine c)
        {
            c.m_done = true;
            foreach (Coroutine w in c.m_waiters.ToArray()) if (!w.m_done) Step(w);
            c.m_waiters.Clear();
        }
        static void Step(Coroutine c)
        {
            while (!c.m_done)
            {
                if (!Object.Alive(c.m_owner)) { c.m_done = true; return; }
                if (c.m_stack.Count == 0) { Finish(c); return; }
                IEnumerator e = c.m_stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex) { LogException(ex); Finish(c); return; }
                if (c.m_done) return;
                if (!more) { c.m_stack.Pop(); continue; }
                if (Suspend(c, e.Current)) return;
            }
        }
        // Sets the wait state for a yielded value; false means go on at once.
        static bool Suspend(Coroutine c, object y)
        {
            c.m_frame = Time.frameCount + 1;
            if (y == null) { c.m_wait = Coroutine.Wait.Frame; return true; }
            if (y is WaitForSeconds ws) { c.m_wait = Coroutine.Wait.Time; c.m_time = Time.time + ws.m_Seconds; return true; }
            if (y is WaitForEndOfFrame) { c.m_wait = Coroutine.Wait.EndOfFrame; return true; }
            if (y is Coroutine sub)
            {
                if (sub.m_done) return false;
                c.m_wait = Coroutine.Wait.Routine;
                sub.m_waiters.Add(c);
                return true;
            }
            if (y is CustomYieldInstruction cy && (cy is WaitUntil || cy.GetType().Assembly != s_engine))
            {
                bool wait;
                try { wait = cy.keepWaiting; }
                catch (Exception ex) { LogException(ex); Finish(c); return true; }
                if (!wait) return false;
                c.m_wait = Coroutine.Wait.Custom;
                c.m_custom = cy;
                return true;
            }
            if (y is IEnumerator nested && y.GetType().Assembly != s_engine)
            {
                c.m_stack.Push(nested);
                return false;
            }
            // WWW, AssetBundleRequest and any other object: one frame (a WWW until it is done).
            if (y is WWW www && !www.isDone)
            {
                c.m_wait = Coroutine.Wait.Custom;
                c.m_custom = new WaitUntil(() => www.isDone);
                return true;
            }
            // A WaitForFixedUpdate also reaches this line and waits one frame, whereas Unity
            // resumes it after the next fixed-update step.
            c.m_wait = Coroutine.Wait.Frame;
            return true;
        }
        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.m_done) continue;
                if (!Object.Alive(c.m_owner)) { c.m_done = true; continue; }
                bool go;
                switch (c.m_wait)
                {
                    case Coroutine.Wait.EndOfFrame: go = endOfFrame; break;
                    case Coroutine.Wait.Frame: go = !endOfFrame && Time.frameCount >= c.m_frame; break;
                    case Coroutine.Wait.Time: go = !endOfFrame && Time.frameCount >= c.m_frame && Time.time >= c.m_time; break;
                    case Coroutine.Wait.Custom:
                        go = false;
                        if (!endOfFrame && Time.frameCount >= c.m_frame)
                        {
                            try { go = !c.m_custom.keepWaiting; }
                            catch (Exception ex) { LogException(ex); Finish(c); }
                        }
                        break;
                    default: go = false; break;
                }
                if (go) Step(c);
            }
            coroutines.RemoveAll(c => c.m_done);
        }

        // ---- invoke ----
        internal static void AddInvoke(MonoBehaviour owner, string method, float delay)
        {
            invokes.Add(new InvokeEntry { owner = owner, method = method, time = Time.time + delay });
        }
        static void RunInvokes()
        {
            foreach (InvokeEntry i in invokes.ToArray())
            {
                if (!invokes.Contains(i)) continue;
                if (!Object.Alive(i.owner)) { invokes.Remove(i); continue; }
                if (i.time > Time.time) continue;
                invokes.Remove(i);
                if (FindMethod(i.owner.GetType(), i.method, 0) == null)
                    Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
                else Call(i.owner, i.method);
            }
        }

        // ---- the frame ----
        static readonly string[] s_loopMessages = { "FixedUpdate", "Update", "LateUpdate", "OnGUI" };
        static readonly Dictionary<Type, MethodInfo[]> s_loopMethods = new Dictionary<Type, MethodInfo[]>();
        static void Phase(int message, bool requireStarted)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (!Object.Alive(mb) || !mb.m_live || (!mb.m_started && requireStarted)) continue;
                MethodInfo[] ms = mb.m_loop;
                if (ms == null && !s_loopMethods.TryGetValue(mb.GetType(), out ms))
                    s_loopMethods[mb.GetType()] = ms = Array.ConvertAll(s_loopMessages, n => FindMethod(mb.GetType(), n, 0));
                mb.m_loop = ms;
                if (ms[message] == null) continue;
                try { ms[message].Invoke(mb, null); }
                catch (Exception e) { LogException(e); }
            }
        }
        static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { LogException(e); }
        }
        internal static void Frame()
        {
            // The frame step is the host's delta times timeScale with no cap, so maximumDeltaTime
            // is never read, whereas Unity limits deltaTime and the fixed-step catch-up to
            // maximumDeltaTime.
            Time.s_delta = PlayerHost.DeltaTime * Time.timeScale;
            Time.s_time += Time.s_delta;
            Time.s_frameCount++;
            Guard(Input.BeginFrame);
            foreach (MonoBehaviour mb in pendingStarts.ToArray())
            {
                pendingStarts.Remove(mb);
                if (!Object.Alive(mb) || mb.m_started || !mb.m_live) continue;
                mb.m_started = true;
                object r = Call(mb, "Start");
                if (r is IEnumerator e) StartCoroutine(mb, e, null);
            }
            int steps = 0;
            while (Time.s_fixedTime + Time.fixedDeltaTime <= Time.s_time + 1e-5f && steps++ < 10000)
            {
                Time.s_fixedTime += Time.fixedDeltaTime;
                Time.s_inFixed = true;
                try { Phase(0, true); }
                finally { Time.s_inFixed = false; }
            }
            Guard(Input.DispatchMouseEvents);
            Phase(1, true);
            RunCoroutines(false);
            RunInvokes();
            Phase(2, true);
            // OnGUI is called once per frame with no GUI event, whereas Unity calls it several
            // times a frame, once per event such as layout and repaint.
            Phase(3, false);
            RunCoroutines(true);
            foreach (KeyValuePair<Object, float> d in pendingDestroys.ToArray())
            {
                if (d.Value > Time.time) continue;
                pendingDestroys.Remove(d);
                DestroyNow(d.Key);
            }
            if (pendingScene >= 0)
            {
                int index = pendingScene;
                pendingScene = -1;
                LoadSceneNow(index);
            }
            Compact();
        }
        static void LoadSceneNow(int index)
        {
            foreach (GameObject g in GameObject.s_gameObjects.ToArray())
            {
                if (!Object.Alive(g) || g.m_transform.m_parent != null || g.m_isAsset || g.m_dontDestroy) continue;
                DestroyNow(g);
            }
            Action build;
            if (!scenes.TryGetValue(index, out build)) { Debug.LogError("Scene with build index " + index + " is not registered."); return; }
            Guard(build);
        }
        internal static void Compact()
        {
            if (!dirty) return;
            dirty = false;
            Object.s_all.RemoveAll(o => o.m_destroyed);
            GameObject.s_gameObjects.RemoveAll(o => o.m_destroyed);
            behaviours.RemoveAll(o => o.m_destroyed);
            pendingStarts.RemoveAll(o => o.m_destroyed);
            invokes.RemoveAll(i => i.owner.m_destroyed);
        }
        internal static void Reset()
        {
            inReset = true;
            try
            {
                foreach (Object o in Object.s_all.ToArray()) o.m_destroyed = true;
            }
            finally { inReset = false; }
            Object.s_all.Clear();
            GameObject.s_gameObjects.Clear();
            behaviours.Clear();
            pendingStarts.Clear();
            foreach (Coroutine c in coroutines) c.m_done = true;
            coroutines.Clear();
            invokes.Clear();
            pendingDestroys.Clear();
            scenes.Clear();
            pendingScene = -1;
            Time.ResetState();
            Random.InitState(0);
        }
    }

    public static class Time
    {
        internal static float s_time, s_delta = 1f / 60f, s_fixedTime;
        internal static int s_frameCount;
        internal static bool s_inFixed;
        static float s_timeScale = 1f, s_fixedDelta = 0.02f;

        public static float time { get { return s_inFixed ? s_fixedTime : s_time; } }
        public static float deltaTime { get { return s_inFixed ? s_fixedDelta : s_delta; } }
        public static float fixedDeltaTime { get { return s_fixedDelta; } set { s_fixedDelta = Mathf.Max(0.0001f, value); } }
        public static float timeScale { get { return s_timeScale; } set { s_timeScale = Mathf.Max(0f, value); } }
        public static int frameCount { get { return s_frameCount; } }
        public static float maximumDeltaTime = 0.3333333f;
        internal static void ResetState()
        {
            s_time = s_fixedTime = 0f;
            s_delta = PlayerHost.DeltaTime;
            s_frameCount = 0;
            s_inFixed = false;
            s_timeScale = 1f;
            s_fixedDelta = 0.02f;
        }
    }

    public static class Debug
    {
        internal static void Emit(string line)
        {
            PlayerHost.Log.Add(line);
            Action<string> h = PlayerHost.LogHandler;
            if (h != null) h(line);
        }
        static string S(object m) { return m == null ? "Null" : m.ToString(); }
        public static void Log(object message) { Emit(S(message)); }
        public static void LogError(object message) { Emit("[Error] " + S(message)); }
        public static void LogException(Exception exception) { Engine.LogException(exception); }
    }

    public static class Random
    {
        /// <summary>
        /// Seeded with 0, so every run repeats the same sequence until InitState is called, whereas
        /// Unity seeds its generator differently on each launch.
        /// </summary>
        static System.Random s_rng = new System.Random(0);
        public static void InitState(int seed) { s_rng = new System.Random(seed); }
        public static int Range(int min, int max) { return max <= min ? min : s_rng.Next(min, max); }
    }

    public static class Application
    {
        public static RuntimePlatform platform { get { return PlayerHost.Platform; } }
        public static string absoluteURL { get { return PlayerHost.AbsoluteURL; } }
        public static bool isEditor { get { return platform == RuntimePlatform.WindowsEditor || platform == RuntimePlatform.OSXEditor; } }
        public static string persistentDataPath
        {
            get { System.IO.Directory.CreateDirectory(PlayerHost.PersistentDataPath); return PlayerHost.PersistentDataPath; }
        }
        public static string version = "1.0";
        public static bool runInBackground = true;
        public static int targetFrameRate = -1;
        public static void LoadLevel(int index) { SceneManagement.SceneManager.LoadScene(index); }
        public static void ExternalCall(string functionName, params object[] args)
        {
            Action<string, object[]> h = PlayerHost.ExternalCallHandler;
            // Only hands the name and arguments to the host handler, or drops the call when none
            // is set, whereas Unity calls a JavaScript function in the hosting web page.
            if (h != null) h(functionName, args ?? new object[0]);
        }
        /// <summary>
        /// Only records the URL in the host's list, whereas Unity opens it in the browser or the
        /// system's handler.
        /// </summary>
        public static void OpenURL(string url) { PlayerHost.OpenedURLs.Add(url); }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) { Engine.pendingScene = sceneBuildIndex; }
    }
}
