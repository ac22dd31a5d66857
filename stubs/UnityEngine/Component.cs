// Stand-in for the Unity engine (UnityEngine): Component, Behaviour, MonoBehaviour (lifecycle, Invoke, coroutines) and WaitForEndOfFrame.
using System;
using System.Collections;
using System.Linq;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] GameObject owner = Engine.constructingFor;
        [NonSerialized] internal bool awoken;

        public GameObject gameObject { get => owner; internal set => owner = value; }
        public Transform transform => owner?.transform;
        public override string name { get => owner?.name; set { if (owner != null) owner.name = value; } }

        internal virtual void EngineAwake() { }
        internal virtual void Tick(float dt) { }

        public T GetComponent<T>() => owner.GetComponent<T>();
        public Component GetComponent(string type) => owner.GetComponent(type);
        public T[] GetComponents<T>() => owner.GetComponents<T>();
        public T GetComponentInChildren<T>() => owner.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => owner.GetComponentsInChildren<T>(false);

        public void SendMessage(string methodName) => owner.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => owner.SendMessage(methodName, value);
        public void SendMessage(string methodName, SendMessageOptions options) => owner.SendMessage(methodName, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => owner.SendMessage(methodName, value, options);

        public Animation animation => owner.animation;
    }

    public class Behaviour : Component
    {
        bool enabledField = true;
        [NonSerialized] internal bool liveNotified;

        /// Disabled behaviours get no Start/Update/LateUpdate; OnEnable/OnDisable are called on change.
        public bool enabled
        {
            get => enabledField;
            set { if (enabledField == value) return; enabledField = value; Engine.Sync(this); }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool started;


        // ---- Invoke ----

        public void Invoke(string methodName, float time) =>
            Engine.invokes.Add(new Engine.Invocation { target = this, method = methodName, due = Time.timeD + time });
        public void CancelInvoke() => Engine.invokes.RemoveAll(i => ReferenceEquals(i.target, this));
        public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => ReferenceEquals(i.target, this) && i.method == methodName);

        // ---- coroutines ----

        public Coroutine StartCoroutine(IEnumerator routine) => Begin(routine, null);
        public Coroutine StartCoroutine(string methodName)
        {
            // Only parameterless methods qualify; Unity also has StartCoroutine(string, object),
            // which passes one argument and has no counterpart here.
            var mi = Engine.Methods(GetType(), methodName).FirstOrDefault(m => typeof(IEnumerator).IsAssignableFrom(m.ReturnType) && m.GetParameters().Length == 0);
            if (mi == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            return Begin((IEnumerator)Engine.CallRaw(mi, this, null), methodName);
        }

        Coroutine Begin(IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (destroyed || !gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = this, routine = routine, methodName = methodName };
            Engine.coroutines.Add(c);
            c.Resume();
            return c;
        }

        /// <summary>
        /// This stops only coroutines started by this name; Unity also offers StopAllCoroutines,
        /// which this stub lacks.
        /// </summary>
        public void StopCoroutine(string methodName)
        {
            foreach (var c in Engine.coroutines.Where(c => ReferenceEquals(c.owner, this) && c.methodName == methodName).ToList()) c.Stop();
        }
    }

    public class YieldInstruction { }

    /// A running coroutine: resumes after `yield return` null (next frame), WaitForEndOfFrame,
    /// a Coroutine or an IEnumerator (runs nested, the caller waits for its end).
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal bool done, endOfFrame;
        internal int waitFrame;
        internal Coroutine waitingOn;

        internal void Resume()
        {
            if (done) return;
            bool more;
            try { more = routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (done) return;
            if (!more) { Finish(); return; }
            object y = routine.Current;
            waitFrame = Engine.frame + 1; endOfFrame = false; waitingOn = null;
            switch (y)
            {
                case WaitForEndOfFrame _: endOfFrame = true; waitFrame = Engine.inEndOfFrame ? Engine.frame + 1 : Engine.frame; break;
                case Coroutine c: if (!c.done) waitingOn = c; break;
                case IEnumerator e:
                    var child = new Coroutine { owner = owner, routine = e };
                    Engine.coroutines.Add(child);
                    waitingOn = child;
                    child.Resume();
                    break;
            }
        }

        void Finish()
        {
            done = true;
            Engine.coroutines.Remove(this);
            foreach (var p in Engine.coroutines.Where(p => ReferenceEquals(p.waitingOn, this)).ToList())
                if (!p.done && !p.owner.destroyed && p.owner.gameObject.activeInHierarchy) { p.waitingOn = null; p.Resume(); }
        }

        internal void Stop() { done = true; Engine.coroutines.Remove(this); }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
}
