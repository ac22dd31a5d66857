// Stand-in for the Unity engine (UnityEngine): GameObject (components, activation, tags, Find, SendMessage/BroadcastMessage).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool activeSelfField = true, assetRoot;
        Transform transformField;

        public GameObject(string name)
        {
            this.name = name;
            Engine.objects.Add(this);
            AddInternal(typeof(Transform));
        }

        /// <summary>
        /// Any string is accepted here; Unity rejects a tag that is not defined in its tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is kept here, while Unity only accepts layers 0 to 31 and logs an error
        /// otherwise.
        /// </summary>
        public int layer { get; set; }
        public Transform transform => transformField;
        public GameObject gameObject => this;

        // ---- activation ----

        public bool activeSelf => activeSelfField;
        public bool activeInHierarchy
        {
            get { for (var t = transformField; t != null; t = t.parentField) if (!t.gameObject.activeSelfField) return false; return true; }
        }
        /// Unity 3 name; reads as activeInHierarchy, sets like SetActive.
        public bool active { get => activeInHierarchy; set => SetActive(value); }

        public void SetActive(bool value)
        {
            if (activeSelfField == value) return;
            activeSelfField = value;
            Engine.SyncTree(this);
        }

        public void SetActiveRecursively(bool state)
        {
            foreach (var g in Subtree()) g.activeSelfField = state;
            Engine.SyncTree(this);
        }

        internal bool inScene
        {
            get { var t = transformField; while (t.parentField != null) t = t.parentField; return !t.gameObject.assetRoot; }
        }

        /// This object and all descendants, depth first (a snapshot).
        internal List<GameObject> Subtree()
        {
            var list = new List<GameObject>();
            void Walk(GameObject g) { list.Add(g); foreach (var c in g.transformField.children.ToArray()) if (!c.destroyed) Walk(c.gameObject); }
            Walk(this);
            return list;
        }

        // ---- components ----

        internal Component AddInternal(Type t)
        {
            var saved = Engine.constructingFor;
            Engine.constructingFor = this;
            Component c;
            try { c = (Component)Activator.CreateInstance(t, true); }
            finally { Engine.constructingFor = saved; }
            c.gameObject = this;
            components.Add(c);
            Engine.components.Add(c);
            if (c is Transform tr) transformField = tr;
            return c;
        }

        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform) || componentType.IsAbstract || !typeof(Component).IsAssignableFrom(componentType))
            { Debug.LogError("AddComponent: cannot add " + componentType.Name); return null; }
            var c = AddInternal(componentType);
            Engine.Sync(c);
            return c;
        }
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(string type) =>
            components.FirstOrDefault(c => { if (c.destroyed) return false; for (var t = c.GetType(); t != null; t = t.BaseType) if (t.Name == type || t.FullName == type) return true; return false; });
        public Component[] GetComponents(Type type) => components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();
        public T[] GetComponents<T>() => components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray();

        public Component GetComponentInChildren(Type type) =>
            Subtree().Where(g => g.activeInHierarchy).Select(g => g.GetComponent(type)).FirstOrDefault(c => c != null);
        public T GetComponentInChildren<T>() => (T)(object)GetComponentInChildren(typeof(T));
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) =>
            Subtree().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.GetComponents(type)).ToArray();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();

        public Animation animation => GetComponent<Animation>();
        public Rigidbody rigidbody => GetComponent<Rigidbody>();

        // ---- find ----

        static IEnumerable<GameObject> ActiveScene() => Engine.objects.Where(g => !g.destroyed && g.inScene && g.activeInHierarchy);

        /// Active scene objects only; "a/b" walks the hierarchy below an object named a ("/a/b": a is a root).
        public static GameObject Find(string name)
        {
            if (name == null) return null;
            if (!name.Contains('/')) return ActiveScene().FirstOrDefault(g => g.name == name);
            bool rooted = name.StartsWith("/");
            var parts = name.Trim('/').Split('/');
            foreach (var g in ActiveScene())
            {
                if (g.name != parts[0] || (rooted && g.transform.parent != null)) continue;
                var t = g.transform;
                for (int i = 1; i < parts.Length && t != null; i++) t = t.Find(parts[i]);
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }
        /// <summary>
        /// An unknown tag gives null in this stub, unlike Unity, which throws for a tag that is not
        /// defined.
        /// </summary>
        public static GameObject FindWithTag(string tag) => ActiveScene().FirstOrDefault(g => g.tag == tag);
        public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);
        public static GameObject[] FindGameObjectsWithTag(string tag) => ActiveScene().Where(g => g.tag == tag).ToArray();

        // ---- messages ----

        bool Deliver(string methodName, object value, bool hasValue)
        {
            if (destroyed || !activeInHierarchy) return false;
            bool any = false;
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour m && !m.destroyed && Engine.Deliver(m, methodName, value, hasValue)) any = true;
            return any;
        }

        static void Require(bool received, string methodName, SendMessageOptions options)
        {
            if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public void SendMessage(string methodName) => Require(Deliver(methodName, null, false), methodName, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => Require(Deliver(methodName, value, true), methodName, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => Require(Deliver(methodName, null, false), methodName, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => Require(Deliver(methodName, value, true), methodName, options);

        public void SendMessageUpwards(string methodName, object value) => SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
        {
            bool any = false;
            for (var t = transform; t != null; t = t.parent) any |= t.gameObject.Deliver(methodName, value, true);
            Require(any, methodName, options);
        }

        public void BroadcastMessage(string methodName)
        {
            bool any = false;
            foreach (var g in Subtree()) any |= g.Deliver(methodName, null, false);
            Require(any, methodName, SendMessageOptions.RequireReceiver);
        }
    }
}
