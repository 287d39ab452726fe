// Stand-in for the Unity player loop (UnityEngine): the host's Engine (scenes, frames, prefabs, input), the
// life-cycle messages sent by name, coroutines, Invoke, destruction and Instantiate's copy; also Time, SceneManager.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        internal static readonly List<GameObject> objects = new List<GameObject>(), prefabs = new List<GameObject>();
        internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
        internal static readonly List<(MonoBehaviour owner, string method, double at)> invokes = new List<(MonoBehaviour, string, double)>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> doomed = new List<Object>();
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
        static string pending;
        static AsyncOperation pendingOp;
        static double fixedTime;
        static int frame;
        internal static bool building;
        internal static double now;

        public static bool QuitRequested;
        public static bool PointerOverUI;
        public static string[] LayerNames = new string[32];
        public static string CurrentScene { get; private set; }

        public static IEnumerable<GameObject> Objects => objects.ToArray();

        public static void RegisterScene(string name, Action builder)
        {
            builders[name] = builder;
        }

        public static void LoadScene(string name)
        {
            LoadSceneAsync(name);
        }

        internal static AsyncOperation LoadSceneAsync(string name)
        {
            if (!builders.ContainsKey(name))
            {
                Print("ERROR: Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            pending = name;
            return pendingOp = new AsyncOperation();
        }

        // A GameObject outside every scene: no life cycle, not found, kept across loads (until Reset).
        public static GameObject NewPrefab(string name, Transform parent = null)
        {
            var go = new GameObject(name, false);
            if (parent != null)
            {
                go.transform.SetParent(parent, false);
            }
            return go;
        }

        public static void SetKey(KeyCode key, bool held)
        {
            Input.Set(key, held);
        }

        public static void SetMouse(bool held)
        {
            Input.mouseHeld = held;
        }

        // The app goes to the background (true) or comes back (false).
        public static void Pause(bool paused)
        {
            foreach (var b in behaviours.ToArray())
            {
                if (b.live)
                {
                    Call(b, "OnApplicationPause", paused);
                }
            }
        }

        // A physics or visibility message to the object's live behaviours (contacts also reach disabled ones, as Unity).
        internal static void Send(GameObject go, string message, object arg)
        {
            foreach (var c in go.comps.ToArray())
            {
                if (c is MonoBehaviour b && (b.live || b.awoken && go.activeInHierarchy && message.EndsWith("2D")))
                {
                    Call(b, message, arg);
                }
            }
        }

        // One frame of 1/60 s times Time.timeScale.
        public static void Frame()
        {
            frame++;
            Input.Next();
            if (pending != null)
            {
                Load();
            }
            // Every frame lasts exactly 1/60 s times timeScale in this stub, unlike Unity, where
            // deltaTime follows the real time the frame took.
            float dt = Time.timeScale / 60f;
            Time.deltaTime = dt;
            now += dt;
            Each(null);
            for (fixedTime += dt; fixedTime >= Time.fixedDeltaTime - 1e-7; fixedTime -= Time.fixedDeltaTime)
            {
                Time.deltaTime = Time.fixedDeltaTime;
                Each("FixedUpdate");
                Physics2D.Step(Time.fixedDeltaTime);
            }
            Time.deltaTime = dt;
            Each("Update");
            RunCoroutines();
            DG.Tweening.DOTween.Update(dt);
            Each("LateUpdate");
            Renderer.UpdateVisibility();
            while (doomed.Count > 0)
            {
                var o = doomed[0];
                doomed.RemoveAt(0);
                DestroyNow(o);
            }
            Compact();
        }

        public static void Reset()
        {
            Unload(true);
            foreach (var go in objects.Concat(prefabs))
            {
                go.destroyed = true;
                go.comps.ForEach(c => c.destroyed = true);
            }
            objects.Clear();
            prefabs.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            doomed.Clear();
            pending = null;
            building = false;
            now = fixedTime = frame = 0;
            Time.timeScale = 1;
            Time.deltaTime = 1 / 60f;
            Input.Clear();
            PointerOverUI = QuitRequested = false;
            Social.Reported.Clear();
            DG.Tweening.DOTween.Clear();
        }

        static void Load()
        {
            string name = pending;
            var op = pendingOp;
            pending = null;
            Unload(false);
            doomed.RemoveAll(o => o.destroyed);
            Print("scene: " + name);
            building = true;
            try
            {
                builders[name]();
            }
            catch (Exception e)
            {
                LogException(e);
            }
            building = false;
            CurrentScene = name;
            foreach (var c in objects.ToArray().SelectMany(go => go.comps.ToArray()))
            {
                (c as Behaviour)?.Sync();
            }
            op.isDone = true;
        }

        // Destroys the scene's root objects (all: also those kept by DontDestroyOnLoad).
        static void Unload(bool all)
        {
            foreach (var go in objects.ToArray())
            {
                if (go.transform.parentT == null && (all || !go.keep))
                {
                    DestroyNow(go);
                }
            }
            Compact();
        }

        static void Compact()
        {
            objects.RemoveAll(o => o.destroyed);
            prefabs.RemoveAll(o => o.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
        }

        // Start (once) then the message, for every live behaviour; null: Start only.
        static void Each(string message)
        {
            foreach (var b in behaviours.ToArray())
            {
                if (b.live && !b.started)
                {
                    b.started = true;
                    Call(b, "Start");
                }
                if (message != null && b.live)
                {
                    Call(b, message);
                }
            }
        }

        internal static void Print(string line)
        {
            Console.WriteLine(line);
        }

        // Calls the method of that name declared by the most derived class (any visibility); false when none.
        // An exception is printed as ERROR and goes no further, as Unity logs it.
        internal static bool Call(Behaviour b, string name, object arg = null)
        {
            var type = b.GetType();
            if (!methods.TryGetValue((type, name), out var m))
            {
                for (var t = type; t != null && m == null; t = t.BaseType)
                {
                    m = Array.Find(t.GetMethods(Declared), x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethod);
                }
                methods[(type, name)] = m;
            }
            if (m == null)
            {
                return false;
            }
            try
            {
                m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (Exception e)
            {
                LogException(e is TargetInvocationException t && t.InnerException != null ? t.InnerException : e);
            }
            return true;
        }

        internal static void LogException(Exception e)
        {
            string at = (e.StackTrace ?? "").Split('\n').Select(l => l.Trim()).FirstOrDefault(l => !l.StartsWith("at System."));
            Print("ERROR: " + e.GetType().Name + ": " + e.Message + " " + at);
        }

        internal static void SyncTree(GameObject go)
        {
            foreach (var c in go.comps.ToArray())
            {
                (c as Behaviour)?.Sync();
            }
            foreach (var child in go.transform.children.ToArray())
            {
                SyncTree(child.go);
            }
        }

        // A scene object put under a prefab becomes part of the prefab.
        internal static void MakePrefab(GameObject go)
        {
            go.inScene = false;
            objects.Remove(go);
            prefabs.Add(go);
            behaviours.RemoveAll(b => b.go == go);
            foreach (var child in go.transform.children)
            {
                MakePrefab(child.go);
            }
        }

        internal static Object[] Find(Type type)
        {
            var found = new List<Object>();
            foreach (var go in objects)
            {
                if (go.activeInHierarchy)
                {
                    if (type.IsInstanceOfType(go))
                    {
                        found.Add(go);
                    }
                    foreach (var c in go.comps)
                    {
                        if (type.IsInstanceOfType(c))
                        {
                            found.Add(c);
                        }
                    }
                }
            }
            var array = (Object[])Array.CreateInstance(type, found.Count);
            found.CopyTo(array);
            return array;
        }

        // ---- coroutines and Invoke

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.go.activeInHierarchy)
            {
                Print("ERROR: Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        // Marks them done and drops them.
        internal static void StopCoroutines(Behaviour owner, Predicate<Coroutine> which)
        {
            coroutines.RemoveAll(c => c.owner == owner && (which == null || which(c)) && (c.done = true));
        }

        static void Step(Coroutine c)
        {
            c.frame = frame;
            bool more;
            try
            {
                more = c.routine.MoveNext();
            }
            catch (Exception e)
            {
                LogException(e);
                more = false;
            }
            if (!more || c.done)
            {
                c.done = true;
                coroutines.Remove(c);
                return;
            }
            object y = c.routine.Current;
            if (y is IEnumerator nested)
            {
                y = StartCoroutine(c.owner, nested);
            }
            c.wait = y;
            if (y is WaitForSeconds w)
            {
                c.until = now + w.seconds;
            }
        }

        /// <summary>
        /// Any other yielded value, null included, lets the coroutine go on in the next frame after
        /// Update; Unity would resume a WaitForEndOfFrame at the end of the same frame and a
        /// WaitForFixedUpdate after the next FixedUpdate.
        /// </summary>
        static bool Ready(object wait, double until) => wait switch
        {
            WaitForSeconds _ => now >= until - 1e-6,
            WWW www => www.isDone,
            Coroutine nested => nested.done,
            AsyncOperation op => op.isDone,
            _ => true
        };

        static void RunCoroutines()
        {
            foreach (var c in coroutines.ToArray())
            {
                if (c.owner.destroyed)
                {
                    coroutines.Remove(c);
                }
                else if (!c.done && frame > c.frame && Ready(c.wait, c.until))
                {
                    Step(c);
                }
            }
            foreach (var i in invokes.ToArray())
            {
                if (i.owner.destroyed || i.at <= now + 1e-6)
                {
                    invokes.Remove(i);
                    if (!i.owner.destroyed && !Call(i.owner, i.method))
                    {
                        Print("ERROR: Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
                    }
                }
            }
        }

        // ---- destruction

        internal static void Destroy(Object o)
        {
            if (!(o is null) && !o.destroyed && !doomed.Contains(o))
            {
                doomed.Add(o);
            }
        }

        static void Tree(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (var child in go.transform.children)
            {
                Tree(child.go, list);
            }
        }

        // OnDisable then OnDestroy (to those awoken), then the object counts as null.
        static void DestroyNow(Object o)
        {
            // Destroying a Transform is silently skipped here, whereas Unity logs an error that a
            // Transform component can't be destroyed.
            if (o.destroyed || o is Transform)
            {
                return;
            }
            var go = o as GameObject;
            var tree = new List<GameObject>();
            if (go != null)
            {
                Tree(go, tree);
            }
            tree.ForEach(g => g.dying = true);
            var comps = go != null ? tree.SelectMany(g => g.comps).ToList() : new List<Component> { o as Component };
            foreach (var msg in new[] { "OnDisable", "OnDestroy" })
            {
                foreach (var c in comps)
                {
                    if (c is Behaviour b && (msg == "OnDisable" ? b.live : b.awoken))
                    {
                        b.live = false;
                        Call(b, msg);
                    }
                }
            }
            comps.ForEach(c => (c ?? o).destroyed = true);
            tree.ForEach(g => g.destroyed = true);
            go?.transform.parentT?.children.Remove(go.transform);
            (o as Component)?.go.comps.Remove((Component)o);
        }

        // ---- Instantiate: copies the hierarchy and the components' fields; references into the copied
        // hierarchy point at the copies. The copy is a scene object, awoken at once.

        internal static Object Clone(Object original, Vector3 position, Quaternion rotation)
        {
            var src = original as GameObject ?? ((Component)original).go;
            var map = new Dictionary<Object, Object>();
            var root = CloneTree(src, null, map);
            root.name = src.name + "(Clone)";
            root.transform.lp = position;
            root.transform.lr = rotation;
            foreach (var pair in map)
            {
                if (pair.Key is Component c && !(c is Transform))
                {
                    CopyFields(c, pair.Value, map, 0);
                    if (c is Behaviour b)
                    {
                        ((Behaviour)pair.Value).enabledSelf = b.enabledSelf;
                    }
                }
            }
            SyncTree(root);
            return map[original];
        }

        static GameObject CloneTree(GameObject s, Transform parent, Dictionary<Object, Object> map)
        {
            var g = new GameObject(s.name) { tag = s.tag, layer = s.layer, active = s.active };
            var st = (RectTransform)s.transform;
            var t = (RectTransform)g.transform;
            t.lp = st.lp;
            t.lr = st.lr;
            t.ls = st.ls;
            t.anchoredPosition = st.anchoredPosition;
            t.parentT = parent;
            parent?.children.Add(t);
            map[s] = g;
            map[st] = t;
            foreach (var c in s.comps)
            {
                if (!(c is Transform))
                {
                    var n = (Component)Activator.CreateInstance(c.GetType(), true);
                    g.Attach(n);
                    map[c] = n;
                }
            }
            foreach (var child in st.children)
            {
                CloneTree(child.go, t, map);
            }
            return g;
        }

        static void CopyFields(object s, object d, Dictionary<Object, Object> map, int depth)
        {
            for (var t = s.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(Declared))
                {
                    if (!f.IsDefined(typeof(NonSerializedAttribute), false) && CopyValue(f.GetValue(s), map, depth, out var v))
                    {
                        f.SetValue(d, v);
                    }
                }
            }
        }

        // false: a value the copy does not take (it keeps its own, from its field initializer), as Unity
        // leaves what it does not serialize.
        static bool CopyValue(object v, Dictionary<Object, Object> map, int depth, out object r)
        {
            r = v;
            if (v == null || v is string || v is Delegate || v.GetType().IsValueType)
            {
                return true;
            }
            if (v is Object o)
            {
                r = map.TryGetValue(o, out var m) ? m : o;
                return true;
            }
            var type = v.GetType();
            string ns = type.Namespace ?? "";
            if (depth > 7)
            {
                return false;
            }
            bool array = type.IsSZArray;
            if (array || type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var from = (IList)v;
                var to = array ? Array.CreateInstance(type.GetElementType(), from.Count) : (IList)Activator.CreateInstance(type);
                for (int i = 0; i < from.Count; i++)
                {
                    CopyValue(from[i], map, depth + 1, out var e);
                    if (array)
                    {
                        to[i] = e;
                    }
                    else
                    {
                        to.Add(e);
                    }
                }
                r = to;
                return true;
            }
            if (ns.StartsWith("System") || !type.IsDefined(typeof(SerializableAttribute), false) && !ns.StartsWith("UnityEngine"))
            {
                return false;
            }
            r = memberwiseClone.Invoke(v, null);
            CopyFields(v, r, map, depth + 1);
            return true;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; } = 1 / 60f;
        public static float timeScale { get; set; } = 1;
        /// <summary>
        /// fixedDeltaTime is fixed at 0.02 with no setter here; Unity's starts at 0.02 but can be
        /// set.
        /// </summary>
        public static float fixedDeltaTime => 0.02f;

        public static float time => (float)Engine.now;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The load happens at the start of the next frame.
        public static AsyncOperation LoadSceneAsync(string sceneName) => Engine.LoadSceneAsync(sceneName);
    }
}
