// Stand-in for Unity's object model (UnityEngine): Object, GameObject, Component, Behaviour, MonoBehaviour,
// and the yield instructions of coroutines. Engine runs the life cycle; a destroyed object compares equal to null.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        string objectName = "";
        internal bool destroyed;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Plain reference identity: a destroyed object is not equal to null here, unlike == and
        /// unlike Unity's Equals, which treats a destroyed object as null.
        /// </summary>
        public override bool Equals(object o) => ReferenceEquals(this, o);

        public override int GetHashCode() => base.GetHashCode();

        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Engine.Clone(original, position, rotation);

        // At the end of the frame: a component, or a GameObject with its children.
        public static void Destroy(Object obj)
        {
            Engine.Destroy(obj);
        }

        /// <summary>
        /// Sets keep on the owning GameObject without checking that it is a root object; Unity only
        /// honours this for root objects and warns otherwise.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            go.keep = true;
        }

        public static Object FindObjectOfType(Type type)
        {
            var found = FindObjectsOfType(type);
            return found.Length > 0 ? found[0] : null;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        // Objects active in the hierarchy, in creation order; the array's element type is `type`.
        public static Object[] FindObjectsOfType(Type type) => Engine.Find(type);

        public static T[] FindObjectsOfType<T>() where T : Object => (T[])FindObjectsOfType(typeof(T));
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool inScene, keep, dying, active = true;
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, true)
        {
        }

        internal GameObject(string name, bool scene)
        {
            this.name = name;
            inScene = scene;
            // Unity gives a plain GameObject a Transform, and only UI objects a RectTransform;
            // here every object gets a RectTransform as its first component, which the transform
            // property reads by index.
            comps.Add(new RectTransform { go = this });
            (scene ? Engine.objects : Engine.prefabs).Add(this);
        }

        public Transform transform => (Transform)comps[0];

        public bool activeSelf => active;

        public bool activeInHierarchy => inScene && !destroyed && ActiveChain;

        internal bool ActiveChain => active && (transform.parentT == null || transform.parentT.go.ActiveChain);

        public void SetActive(bool value)
        {
            if (active != value)
            {
                active = value;
                Engine.SyncTree(this);
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        // Every GameObject already has a transform (a RectTransform): asking for one returns it.
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                return transform;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            (c as Behaviour)?.Sync();
            return c;
        }

        internal void Attach(Component c)
        {
            c.go = this;
            comps.Add(c);
            if (inScene && c is Behaviour b)
            {
                Engine.behaviours.Add(b);
            }
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            foreach (var c in comps)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            Collect(list, true, false);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            var found = GetComponentsInChildren<T>();
            return found.Length > 0 ? found[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            if (includeInactive || ActiveChain)
            {
                Collect(list, includeInactive, true);
            }
            return list.ToArray();
        }

        void Collect<T>(List<T> list, bool all, bool deep)
        {
            foreach (var c in comps)
            {
                if (c is T t)
                {
                    list.Add(t);
                }
            }
            if (deep)
            {
                foreach (var child in transform.children)
                {
                    if (all || child.go.active)
                    {
                        child.go.Collect(list, all, true);
                    }
                }
            }
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject => go;

        public Transform transform => go.transform;

        public string tag
        {
            get { return go.tag; }
            set { go.tag = value; }
        }

        public override string name
        {
            get { return go.name; }
            set { go.name = value; }
        }

        public T GetComponent<T>() => go.GetComponent<T>();

        public T[] GetComponents<T>() => go.GetComponents<T>();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        internal bool enabledSelf = true, awoken, live, started;

        public bool enabled
        {
            get { return enabledSelf; }
            set
            {
                if (enabledSelf != value)
                {
                    enabledSelf = value;
                    Sync();
                }
            }
        }

        public bool isActiveAndEnabled => enabledSelf && go.activeInHierarchy;

        // Brings the messages up to date: Awake once active, then OnEnable / OnDisable as it goes live or not.
        internal void Sync()
        {
            if (destroyed || go.dying || !go.inScene || Engine.building)
            {
                return;
            }
            if (!awoken && go.activeInHierarchy)
            {
                awoken = true;
                Engine.Call(this, "Awake");
            }
            bool want = awoken && enabledSelf && go.activeInHierarchy && !go.dying;
            if (want && !live)
            {
                live = true;
                Engine.Call(this, "OnEnable");
            }
            else if (!want && live)
            {
                live = false;
                Engine.Call(this, "OnDisable");
            }
            if (!go.activeInHierarchy)
            {
                Engine.StopCoroutines(this, null);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        // Runs at once up to its first yield; stops with its object (destroyed or deactivated).
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        public void StopCoroutine(IEnumerator routine)
        {
            Engine.StopCoroutines(this, c => c.routine == routine);
        }

        // Calls the method of that name after `time` seconds of scaled time.
        public void Invoke(string methodName, float time)
        {
            Engine.invokes.Add((this, methodName, Engine.now + time));
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal double until;
        internal int frame;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }
}
