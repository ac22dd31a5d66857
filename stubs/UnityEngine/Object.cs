// Stand-in for the Unity engine (UnityEngine): Object (Unity null semantics, Instantiate as a deep copy, Destroy, FindObjectOfType).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        [NonSerialized] internal bool destroyed;
        [NonSerialized] readonly int instanceId = ++nextId;
        string objectName = "";

        public virtual string name { get => objectName; set => objectName = value; }

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static implicit operator bool(Object exists) => !IsNull(exists);
        public static bool operator ==(Object x, Object y)
        {
            bool xn = IsNull(x), yn = IsNull(y);
            return xn || yn ? xn && yn : ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) => !(x == y);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
        public override int GetHashCode() => instanceId;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        // ---- destroy ----

        /// Destroyed at the end of the frame (or after t seconds), calling OnDestroy.
        public static void Destroy(Object obj, float t = 0f)
        {
            if (IsNull(obj)) return;
            if ((obj is GameObject g && !g.inScene) || (obj is Component c && !c.gameObject.inScene))
            { Debug.LogError("Destroying assets is not permitted to avoid data loss."); return; }
            Engine.ScheduleDestroy(obj, t);
        }
        public static void DestroyObject(Object obj, float t = 0f) => Destroy(obj, t);

        // ---- find ----

        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
        public static Object[] FindObjectsOfType(Type type)
        {
            if (typeof(GameObject).IsAssignableFrom(type))
                return Engine.objects.Where(g => !g.destroyed && g.inScene && g.activeInHierarchy).ToArray();
            return Engine.components.Where(c => !c.destroyed && type.IsInstanceOfType(c) && c.gameObject.inScene && c.gameObject.activeInHierarchy).ToArray();
        }

        // ---- instantiate ----

        public static Object Instantiate(Object original) => Clone(original, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, position, rotation);

        static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcRoot = original as GameObject ?? (original as Component)?.gameObject;
            if (srcRoot == null)
            {
                // Objects that are neither a GameObject nor a component get a shallow
                // MemberwiseClone in this stub, so reference fields are shared with the original.
                // Unity copies such objects, ScriptableObjects for example, through its
                // serializer.
                var o = (Object)original.MemberwiseClone();
                o.name = original.name + "(Clone)";
                return o;
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component src, Component dst)>();

            GameObject Copy(GameObject s, Transform parent)
            {
                var d = new GameObject(s.name) { tag = s.tag, layer = s.layer };
                d.activeSelfField = s.activeSelfField;
                map[s] = d; map[s.transform] = d.transform;
                Transform st = s.transform, dt = d.transform;
                if (parent != null) { dt.parentField = parent; parent.children.Add(dt); }
                dt.lp = st.lp; dt.lr = st.lr; dt.ls = st.ls;
                foreach (var c in s.components)
                    if (!(c is Transform) && !c.destroyed) { var n = d.AddInternal(c.GetType()); map[c] = n; pairs.Add((c, n)); }
                foreach (var ch in st.children.ToArray()) if (!ch.destroyed) Copy(ch.gameObject, dt);
                return d;
            }

            var root = Copy(srcRoot, null);
            root.name = srcRoot.name + "(Clone)";
            root.transform.lp = position ?? srcRoot.transform.position;
            root.transform.lr = rotation ?? srcRoot.transform.rotation;
            foreach (var (s, d) in pairs) CopyFields(s, d, map);
            Engine.SyncTree(root);
            return map[original];
        }

        static readonly HashSet<Type> bookkeeping = new HashSet<Type> { typeof(Object), typeof(Component), typeof(MonoBehaviour) };

        /// Unity's serialisation rule for game scripts (public fields); stand-ins of this assembly copy all their fields.
        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth = 0)
        {
            for (var t = src.GetType(); t != null && t != typeof(object) && !bookkeeping.Contains(t); t = t.BaseType)
            {
                bool lenient = t.Assembly == typeof(Object).Assembly;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // For game scripts this stub copies public fields only. Unity also copies
                    // non-public fields marked [SerializeField], which are left at their defaults
                    // here.
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || (!lenient && !f.IsPublic)) continue;
                    if (TryCopy(f.GetValue(src), f.FieldType, map, lenient, depth, out var v)) f.SetValue(dst, v);
                }
            }
        }

        static bool TryCopy(object v, Type ft, Dictionary<Object, Object> map, bool lenient, int depth, out object r)
        {
            r = v;
            if (depth > 7 || typeof(Delegate).IsAssignableFrom(ft)) return false;
            if (typeof(Object).IsAssignableFrom(ft))
            {
                if (v is Object o && map.TryGetValue(o, out var m)) r = m;
                return true;
            }
            if (ft.IsPrimitive || ft.IsEnum || ft == typeof(string) || ft == typeof(decimal)) return true;
            if (ft.IsArray && ft.GetArrayRank() == 1)
            {
                if (v == null) return true;
                var a = (Array)v; var et = ft.GetElementType(); var n = Array.CreateInstance(et, a.Length);
                for (int i = 0; i < a.Length; i++) { if (!TryCopy(a.GetValue(i), et, map, lenient, depth + 1, out var e)) return false; n.SetValue(e, i); }
                r = n; return true;
            }
            if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
            {
                if (v == null) return true;
                var et = ft.GetGenericArguments()[0]; var n = (IList)Activator.CreateInstance(ft);
                foreach (var x in (IList)v) { if (!TryCopy(x, et, map, lenient, depth + 1, out var e)) return false; n.Add(e); }
                r = n; return true;
            }
            bool system = ft.Namespace != null && ft.Namespace.StartsWith("System");
            if (ft.IsValueType)
            {
                if (ft.Namespace == "UnityEngine" || lenient) return true;
                if (system || !ft.IsDefined(typeof(SerializableAttribute), false)) return false;
                var box = Activator.CreateInstance(ft); CopyFields(v, box, map, depth + 1); r = box; return true;
            }
            if (!system && ft.IsDefined(typeof(SerializableAttribute), false) && !ft.IsAbstract && v != null)
            {
                var n = Activator.CreateInstance(v.GetType(), true); CopyFields(v, n, map, depth + 1); r = n; return true;
            }
            return lenient;
        }
    }
}
