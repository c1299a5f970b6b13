// Plain stand-in for the Unity engine: Instantiate. It copies an object's hierarchy and the fields
// Unity serializes (public or [SerializeField]); references inside the copied hierarchy point to
// the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, which leaves out nested collections and lists or arrays of a type it cannot
    /// serialize, Copy copies arrays and List&lt;T&gt; element by element, putting null where an
    /// element's type cannot be copied.
    /// </summary>
    static class Cloner
    {
        internal static Object Clone(Object original)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (!(original is GameObject) && !(original is Component))
                return (Object)CopyPlain(original, new Dictionary<object, object>(), 0) ?? original;
            GameObject root = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = Shape(root, map);
            foreach (KeyValuePair<object, object> pair in map.ToList())
                if (pair.Key is Component c) CopyFields(c, (Component)pair.Value, map);
            copy.name = root.name + "(Clone)";
            if (copy.activeInHierarchy) PlayerLoop.ActiveChanged(copy, true);
            return (Object)map[original];
        }

        static GameObject Shape(GameObject g, Dictionary<object, object> map)
        {
            GameObject copy = new GameObject(g.name);
            copy.m_Active = g.m_Active;
            copy.tag = g.tag;
            copy.layer = g.layer;
            map[g] = copy;
            map[g.transform] = copy.transform;
            foreach (Component c in g.components.Skip(1).Where(c => !c.destroyed))
            {
                Component cc = Component.Create(c.GetType());
                cc.m_GameObject = copy;
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in g.transform.children)
            {
                GameObject cg = Shape(child.m_GameObject, map);
                cg.transform.m_Parent = copy.transform;
                copy.transform.children.Add(cg.transform);
            }
            return copy;
        }

        static IEnumerable<FieldInfo> Serialized(Type type)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsNotSerialized && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField))))
                        yield return f;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in Serialized(from.GetType()))
            {
                object v = Copy(f.GetValue(from), map, 0, out bool ok);
                if (ok) f.SetValue(to, v);
            }
        }

        static object Copy(object v, Dictionary<object, object> map, int depth, out bool ok)
        {
            ok = true;
            if (v == null || v is string || v.GetType().IsValueType) return v;
            if (v is Object o) return map.TryGetValue(o, out object c) ? c : o;
            if (depth > 7) { ok = false; return null; }
            if (v is Array a)
            {
                Array na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(Copy(a.GetValue(i), map, depth + 1, out _), i);
                return na;
            }
            Type t = v.GetType();
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList nl = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) nl.Add(Copy(e, map, depth + 1, out _));
                return nl;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t))
                return CopyPlain(v, map, depth);
            ok = false;
            return null;
        }

        static object CopyPlain(object v, Dictionary<object, object> map, int depth)
        {
            object n = RuntimeHelpers.GetUninitializedObject(v.GetType());
            foreach (FieldInfo f in Serialized(v.GetType()))
            {
                object fv = Copy(f.GetValue(v), map, depth + 1, out bool ok);
                if (ok) f.SetValue(n, fv);
            }
            return n;
        }
    }
}
