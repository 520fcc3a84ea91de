// Stand-in for Unity's serialization side of the object model: default field values and Instantiate's deep copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Serialization
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();

        // Engine base classes whose fields are engine state, not script data.
        internal static bool IsEngineBase(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
                || t == typeof(Transform) || t == typeof(GameObject) || t == typeof(object);
        }
        // All instance fields of the class chain below the engine base classes.
        internal static FieldInfo[] AllFields(Type type)
        {
            FieldInfo[] r;
            if (s_fields.TryGetValue(type, out r)) return r;
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && !IsEngineBase(t); t = t.BaseType) list.AddRange(t.GetFields(Fields));
            return s_fields[type] = list.ToArray();
        }
        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
        }
        // A [Serializable] class of the scripts or the engine stand-in (not a framework collection, delegate or Object).
        internal static bool IsSerializableClass(Type t)
        {
            return t.IsClass && !t.IsAbstract && t != typeof(string) && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(t)
                && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly && !t.IsArray;
        }
        internal static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }
        internal static object NewInstance(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
        }

        internal static void FillDefaults(object o) { Fill(o, 0); }
        static void Fill(object o, int depth)
        {
            if (depth > 7) return;
            foreach (FieldInfo f in AllFields(o.GetType()))
            {
                if (!IsSerialized(f)) continue;
                Type t = f.FieldType;
                object v = f.GetValue(o);
                if (v == null)
                {
                    if (t == typeof(string)) v = "";
                    else if (t.IsArray) v = Array.CreateInstance(t.GetElementType(), 0);
                    else if (IsList(t)) v = Activator.CreateInstance(t);
                    else if (IsSerializableClass(t)) v = NewInstance(t);
                    else continue;
                    f.SetValue(o, v);
                }
                if (IsSerializableClass(t)) Fill(v, depth + 1);
            }
        }
    }

    internal static class Cloner
    {
        sealed class RefEq : IEqualityComparer<object>
        {
            public new bool Equals(object a, object b) { return ReferenceEquals(a, b); }
            public int GetHashCode(object o) { return RuntimeHelpers.GetHashCode(o); }
        }

        internal static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (!Object.Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original is Component oc ? oc.m_gameObject : null);
            if (srcGo == null) return ClonePlain(original);

            Dictionary<object, object> map = new Dictionary<object, object>(new RefEq());
            GameObject root = CloneStructure(srcGo, map);
            root.name = srcGo.name + "(Clone)";
            foreach (KeyValuePair<object, object> kv in new List<KeyValuePair<object, object>>(map))
                if (kv.Key is Component) CopyFields(kv.Key, kv.Value, map);

            Transform src = srcGo.m_transform, t = root.m_transform;
            if (parent != null && !worldSpace && position == null)
            {
                t.Attach(parent, -1);
            }
            else
            {
                t.m_localPosition = position ?? src.position;
                t.m_localRotation = rotation ?? src.rotation;
                if (parent != null)
                {
                    Vector3 p = t.m_localPosition, s = src.lossyScale;
                    Quaternion r = t.m_localRotation;
                    t.Attach(parent, -1);
                    t.position = p;
                    t.rotation = r;
                    if (position == null) t.m_localScale = Vector3.Scale(s, Inv(parent.lossyScale));
                }
            }
            foreach (object o in map.Values) if (o is Component c) Serialization.FillDefaults(c);
            foreach (object o in map.Values) if (o is MonoBehaviour mb) Engine.behaviours.Add(mb);
            if (root.activeInHierarchy) Engine.ActivationChanged(root, false);
            return original is GameObject ? (Object)root : (Object)map[original];
        }
        static Vector3 Inv(Vector3 s) { return new Vector3(s.x == 0f ? 0f : 1f / s.x, s.y == 0f ? 0f : 1f / s.y, s.z == 0f ? 0f : 1f / s.z); }

        static GameObject CloneStructure(GameObject src, Dictionary<object, object> map)
        {
            GameObject g = new GameObject(src.name, true, src.m_transform.GetType());
            map[src] = g;
            g.m_activeSelf = src.m_activeSelf;
            g.tag = src.tag;
            g.layer = src.layer;
            Transform st = src.m_transform, t = g.m_transform;
            map[st] = t;
            t.m_localPosition = st.m_localPosition;
            t.m_localRotation = st.m_localRotation;
            t.m_localScale = st.m_localScale;
            foreach (Component c in src.m_components)
            {
                if (c is Transform || !Object.Alive(c)) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.m_gameObject = g;
                if (c is Behaviour b) ((Behaviour)n).m_enabled = b.m_enabled;
                g.m_components.Add(n);
                map[c] = n;
            }
            foreach (Transform ch in st.m_children)
            {
                GameObject cg = CloneStructure(ch.m_gameObject, map);
                cg.m_transform.Attach(t, -1);
            }
            return g;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            // Copies every instance field below the engine base classes, private and
            // non-serialized ones included, with dictionaries left shared between original and
            // clone, whereas Unity's Instantiate carries over only serialized fields.
            foreach (FieldInfo f in Serialization.AllFields(src.GetType()))
                f.SetValue(dst, Copy(f.GetValue(src), map, false));
        }

        static object Copy(object v, Dictionary<object, object> map, bool dictionaries)
        {
            if (v == null) return null;
            object done;
            if (v is Object o) return map.TryGetValue(o, out done) ? done : o;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
            if (map.TryGetValue(v, out done)) return done;
            if (t.IsArray)
            {
                Array a = (Array)v;
                Array n = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = n;
                for (int i = 0; i < a.Length; i++) n.SetValue(Copy(a.GetValue(i), map, dictionaries), i);
                return n;
            }
            if (Serialization.IsList(t))
            {
                IList l = (IList)v;
                IList n = (IList)Activator.CreateInstance(t);
                map[v] = n;
                foreach (object e in l) n.Add(Copy(e, map, dictionaries));
                return n;
            }
            if (dictionaries && v is IDictionary d && t.IsGenericType)
            {
                IDictionary n = (IDictionary)Activator.CreateInstance(t);
                map[v] = n;
                foreach (DictionaryEntry e in d) n[Copy(e.Key, map, true)] = Copy(e.Value, map, true);
                return n;
            }
            if (Serialization.IsSerializableClass(t))
            {
                object n = RuntimeHelpers.GetUninitializedObject(t);
                map[v] = n;
                // Nested [Serializable] objects get every declared field copied, readonly and
                // [NonSerialized] ones included, whereas Unity's copy carries only the fields it
                // serializes.
                for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                    foreach (FieldInfo f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        f.SetValue(n, Copy(f.GetValue(v), map, dictionaries));
                return n;
            }
            return v;
        }

        // Non-hierarchy objects (Material, Mesh, ...): a field-by-field copy with the same deep-copy rules.
        static Object ClonePlain(Object original)
        {
            Type t = original.GetType();
            Object n = (Object)RuntimeHelpers.GetUninitializedObject(t);
            Dictionary<object, object> map = new Dictionary<object, object>(new RefEq());
            map[original] = n;
            for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                foreach (FieldInfo f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(n, Copy(f.GetValue(original), map, true));
            n.ReRegister();
            n.name = original.name + "(Clone)";
            return n;
        }
    }
}
