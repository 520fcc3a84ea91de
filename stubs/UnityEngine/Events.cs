// Stands in for Unity's UnityEngine.Events: UnityEvent with runtime listeners and persistent (target, method) calls, and the UnityAction delegates.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    // A call saved with the event, as the inspector makes: a method of a target object, copied with the object.
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName = "";
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        // Runtime listeners belong to this event object only (a cloned event starts without them, as in Unity).
        static readonly ConditionalWeakTable<UnityEventBase, List<Delegate>> s_Listeners = new ConditionalWeakTable<UnityEventBase, List<Delegate>>();

        public List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        internal List<Delegate> Listeners { get { return s_Listeners.GetOrCreateValue(this); } }

        // Host-side wiring: a call to target's method (with the event's argument when it takes one).
        public void AddPersistentListener(Object target, string methodName)
        {
            m_PersistentCalls.Add(new PersistentCall { target = target, methodName = methodName });
        }

        protected void InvokeAll(object[] args)
        {
            try
            {
                InvokeCalls(args);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        void InvokeCalls(object[] args)
        {
            foreach (PersistentCall call in m_PersistentCalls.ToArray())
            {
                if (call.target == null || string.IsNullOrEmpty(call.methodName)) continue;
                MethodInfo m = FindMethod(call.target.GetType(), call.methodName, args.Length);
                if (m == null) continue;
                m.Invoke(call.target, m.GetParameters().Length == 0 ? null : args);
            }
            foreach (Delegate d in Listeners.ToArray()) d.DynamicInvoke(args);
        }

        static MethodInfo FindMethod(Type t, string name, int argCount)
        {
            MethodInfo fallback = null;
            for (; t != null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name) continue;
                    int n = m.GetParameters().Length;
                    if (n == argCount) return m;
                    if (n == 0 && fallback == null) fallback = m;
                }
            }
            return fallback;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Listeners.Add(call); }
        public void Invoke() { InvokeAll(new object[0]); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Listeners.Add(call); }
        public void Invoke(T0 arg0) { InvokeAll(new object[] { arg0 }); }
    }
}
