// Stand-in for the Unity engine core: objects, game objects, components, transforms, the life cycle, coroutines and the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public static class Engine
    {
        public static float frameStep = 1f / 30f;
        public static event Action<float> onFrame;
        public static event Action onReset;
        public static Action<string> output = Console.WriteLine;
        public static bool quitRequested;
        public static Exception lastException;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Component> tickers = new List<Component>();
        static readonly List<KeyValuePair<Object, double>> destroyQueue = new List<KeyValuePair<Object, double>>();
        static readonly List<GameObject> held = new List<GameObject>();
        internal static int hold, assetDepth, frame;
        internal static double now;
        internal static bool inFrame;
        internal static string pendingScene;

        public static void Print(string line) => output?.Invoke(line);

        public static void Step(float dt)
        {
            inFrame = true;
            frame++;
            Time.deltaTime = dt;
            now += dt;
            Input.BeginFrame();
            foreach (var mb in Live(false))
            {
                mb.CallStart();
            }
            foreach (var mb in Live(true))
            {
                mb.Call(Messages.Update);
            }
            ResumeCoroutines();
            try
            {
                onFrame?.Invoke(Time.deltaTime);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            tickers.Where(c => Object.IsAlive(c) && !c.gameObject.isAsset).ToList().ForEach(c => c.Tick(Time.deltaTime));
            var due = destroyQueue.Where(e => e.Value <= now + 1e-6).ToList();
            destroyQueue.RemoveAll(due.Contains);
            due.ForEach(e => DestroyNow(e.Key));
            if (pendingScene != null)
            {
                string s = pendingScene;
                pendingScene = null;
                SceneManagement.SceneManager.Load(s);
            }
            behaviours.RemoveAll(b => b.destroyed);
            coroutines.RemoveAll(c => c.done);
            tickers.RemoveAll(c => c.destroyed);
            Input.EndFrame();
            inFrame = false;
        }

        // Lazily filtered, so a script disabled or destroyed earlier in the same pass is skipped.
        static IEnumerable<MonoBehaviour> Live(bool started) => behaviours.ToArray().Where(b => b.enableCalled && !b.destroyed && b.started == started);

        public static void Run(float seconds)
        {
            for (double t = 0; t < seconds - 1e-6; t += frameStep)
            {
                Step(frameStep);
            }
        }

        public static void Reset()
        {
            objects.Where(g => g.transform.m_parent is null).ToList().ForEach(DestroyNow);
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            tickers.Clear();
            destroyQueue.Clear();
            held.Clear();
            hold = assetDepth = frame = 0;
            now = 0;
            pendingScene = null;
            quitRequested = false;
            lastException = null;
            Time.deltaTime = 0f;
            Input.Clear();
            SceneManagement.SceneManager.Clear();
            Resources.Clear();
            PlayerPrefs.Unload();
            AudioListener.volume = 1f;
            onReset?.Invoke();
        }

        // Life cycle: brings Awake/OnEnable/OnDisable of a hierarchy in line with its active state.
        internal static void Sync(GameObject go)
        {
            if (hold > 0)
            {
                held.Add(go);
            }
            else if (!go.destroyed && !go.isAsset)
            {
                go.components.OfType<MonoBehaviour>().ToList().ForEach(SyncBehaviour);
                go.transform.m_children.ToList().ForEach(t => Sync(t.gameObject));
            }
        }

        internal static void SyncBehaviour(MonoBehaviour mb)
        {
            var go = mb.gameObject;
            if (hold > 0 || mb.destroyed || go.isAsset)
            {
                Sync(go);
                return;
            }
            if (!mb.awoken && go.activeInHierarchy)
            {
                mb.awoken = true;
                mb.Call(Messages.Awake);
            }
            bool on = !mb.destroyed && go.activeInHierarchy && mb.m_enabled;
            if (on != mb.enableCalled)
            {
                mb.enableCalled = on;
                mb.Call(on ? Messages.OnEnable : Messages.OnDisable);
            }
            if (!go.activeInHierarchy)
            {
                mb.StopAllCoroutines();
            }
        }

        internal static void Release()
        {
            if (--hold > 0)
            {
                return;
            }
            var list = held.Distinct().ToList();
            held.Clear();
            list.ForEach(Sync);
        }

        internal static void QueueDestroy(Object obj, float t)
        {
            if (obj is not null)
            {
                destroyQueue.Add(new KeyValuePair<Object, double>(obj, now + t));
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (!Object.IsAlive(o))
            {
                return;
            }
            if (o is GameObject go)
            {
                var p = go.transform.m_parent;
                DestroyTree(go);
                p?.m_children.Remove(go.transform);
            }
            else if (o is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
            }
            else if (o is Component c)
            {
                DestroyComponent(c);
                c.m_go.components.Remove(c);
            }
            else
            {
                o.destroyed = true;
            }
        }

        static void DestroyTree(GameObject go)
        {
            foreach (var mb in go.components.OfType<MonoBehaviour>().Where(b => b.enableCalled).ToList())
            {
                mb.enableCalled = false;
                mb.Call(Messages.OnDisable);
            }
            go.transform.m_children.ToList().ForEach(t => DestroyTree(t.gameObject));
            go.components.ToList().ForEach(DestroyComponent);
            go.destroyed = true;
            objects.Remove(go);
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.enableCalled)
                {
                    mb.enableCalled = false;
                    mb.Call(Messages.OnDisable);
                }
                mb.StopAllCoroutines();
            }
            c.destroyed = true;
        }

        internal static void ResumeCoroutines()
        {
            foreach (var c in coroutines.ToArray().Where(c => !c.done))
            {
                try
                {
                    if (!Object.IsAlive(c.owner) || !c.owner.gameObject.activeInHierarchy)
                    {
                        c.done = true;
                    }
                    else if (Ready(c))
                    {
                        Advance(c);
                    }
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    c.done = true;
                }
            }
        }

        /// <summary>
        /// A yielded Coroutine is neither a custom instruction nor WaitForSeconds, so the waiting
        /// coroutine resumes on the next frame here, whereas Unity waits until the yielded
        /// coroutine has finished.
        /// </summary>
        static bool Ready(Coroutine c) => c.wait is CustomYieldInstruction y ? !y.keepWaiting : c.frame < frame && (!(c.wait is WaitForSeconds) || now >= c.until - 1e-5);

        // Runs the coroutine to its next yield; nested enumerators run on its own stack.
        internal static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                if (c.stack.Count == 0)
                {
                    c.done = true;
                    return;
                }
                var e = c.stack.Peek();
                bool more;
                try
                {
                    more = e.MoveNext();
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                    c.done = true;
                    return;
                }
                if (c.done)
                {
                    return;
                }
                if (!more)
                {
                    c.stack.Pop();
                    continue;
                }
                object y = e.Current;
                if (y is IEnumerator nested)
                {
                    c.stack.Push(nested);
                    continue;
                }
                c.wait = y;
                c.frame = frame;
                if (y is WaitForSeconds s)
                {
                    c.until = now + s.seconds;
                }
                return;
            }
        }
    }

    static class Messages
    {
        public const int Awake = 0, OnEnable = 1, Start = 2, Update = 3, OnDisable = 4;
        /// <summary>
        /// Only these five messages are ever sent, so a script's FixedUpdate, LateUpdate or
        /// OnDestroy never runs here, whereas Unity calls them on each physics step, after each
        /// Update pass, and when a script that has been active is destroyed.
        /// </summary>
        static readonly string[] names = { "Awake", "OnEnable", "Start", "Update", "OnDisable" };
        static readonly Dictionary<Type, MethodInfo[]> cache = new Dictionary<Type, MethodInfo[]>();

        // The most derived parameterless declaration, public or not, as the engine finds it.
        public static MethodInfo Find(Type type, string name, Type[] args)
        {
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                var m = t.GetMethod(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, args, null);
                if (m != null)
                {
                    return m;
                }
            }
            return null;
        }

        public static MethodInfo Get(Type type, int message)
        {
            if (!cache.TryGetValue(type, out var arr))
            {
                cache[type] = arr = names.Select(n => Find(type, n, Type.EmptyTypes)).ToArray();
            }
            return arr[message];
        }
    }

    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }

    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] string m_name = "";

        public virtual string name
        {
            get => m_name;
            set => m_name = value;
        }

        public override int GetHashCode() => base.GetHashCode();
        public override bool Equals(object other) => (other == null || other is Object) && Compare(this, other as Object);

        internal static bool IsAlive(Object o) => o is not null && !o.destroyed;

        // The engine's equality: a destroyed object equals null.
        static bool Compare(Object a, Object b) => a is null ? b is null || b.destroyed : b is null ? a.destroyed : ReferenceEquals(a, b);

        public static bool operator ==(Object a, Object b) => Compare(a, b);
        public static bool operator !=(Object a, Object b) => !Compare(a, b);
        public static implicit operator bool(Object o) => IsAlive(o);

        public static void Destroy(Object obj, float t = 0f) => Engine.QueueDestroy(obj, t);
        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);
        [Obsolete("use Object.Destroy instead.")]
        public static void DestroyObject(Object obj) => Engine.QueueDestroy(obj, 0f);

        /// <summary>
        /// Only a GameObject is accepted here and a component argument fails the cast, whereas
        /// Unity also accepts a component and then keeps its game object.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).dontDestroy = true;

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object
            => Engine.objects.Where(go => !go.isAsset && go.activeInHierarchy).SelectMany(go => go.components.OfType<T>()).ToArray();

        /// <summary>
        /// Only game objects and components can be copied here, since Clone casts anything else to
        /// Component and fails, whereas Unity also copies other objects such as a ScriptableObject.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original);
    }

    // Instantiate: a deep copy of a hierarchy; serialized fields copied, references inside the copy remapped.
    static class Cloner
    {
        static readonly object Skip = new object();
        internal const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        public static Object Clone(Object original)
        {
            var srcGo = original as GameObject ?? ((Component)original).gameObject;
            Engine.hold++;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var copy = CloneTree(srcGo, map);
            copy.name = srcGo.name + "(Clone)";
            foreach (var pair in map.Where(p => p.Key is Component).ToList())
            {
                CopyFields(pair.Key, pair.Value, map);
            }
            // A root copy, placed where the original is in the world.
            copy.transform.localPosition = srcGo.transform.position;
            copy.transform.localRotation = srcGo.transform.rotation;
            if (srcGo.isAsset && Engine.assetDepth == 0)
            {
                Engine.Print("[prefab] " + srcGo.name);
            }
            Engine.Sync(copy);
            Engine.Release();
            return original is GameObject ? copy : (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name, src.transform is RectTransform) { m_active = src.m_active, layer = src.layer };
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (var c in src.components.Skip(1))
            {
                go.Attach((Component)(map[c] = Activator.CreateInstance(c.GetType(), true)));
            }
            foreach (var child in src.transform.m_children)
            {
                var t = CloneTree(child.gameObject, map).transform;
                t.m_parent = go.transform;
                go.transform.m_children.Add(t);
            }
            return go;
        }

        static bool IsEngine(Type t) => t.Namespace != null && t.Namespace.StartsWith("UnityEngine");

        // Engine types: every field not marked NonSerialized. Game types: public or [SerializeField] fields, and delegates.
        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            for (var t = src.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                bool engine = IsEngine(t);
                foreach (var f in t.GetFields(All | BindingFlags.DeclaredOnly).Where(f => !f.IsDefined(typeof(NonSerializedAttribute), false)))
                {
                    // Delegate fields are copied here, with their targets remapped into the copy,
                    // whereas Unity does not serialize delegates, so in its clone they keep
                    // whatever the clone's own field initializers set.
                    if (engine || typeof(Delegate).IsAssignableFrom(f.FieldType) || ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly))
                    {
                        var v = CopyValue(f.GetValue(src), map);
                        if (v != Skip)
                        {
                            f.SetValue(dst, v);
                        }
                    }
                }
            }
        }

        static object[] Items(IEnumerable src, Dictionary<object, object> map) => src.Cast<object>().Select(x => CopyValue(x, map) is var e && e != Skip ? e : x).ToArray();

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            var t = v?.GetType();
            switch (v)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out var m) ? m : o;
                case Delegate d:
                    return Remap(d, map);
                case UnityEventBase ue:
                    return ue.CloneWith(x => Remap(x, map));
                case string _:
                case ValueType _:
                    return v;
                case Array a:
                    var items = Items(a, map);
                    var na = Array.CreateInstance(t.GetElementType(), items.Length);
                    Array.Copy(items, na, items.Length);
                    return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                Array.ForEach(Items((IList)v, map), x => list.Add(x));
                return list;
            }
            if (!(t.Namespace ?? "").StartsWith("System") && (IsEngine(t) || t.IsDefined(typeof(SerializableAttribute), false)))
            {
                var n = t.GetConstructor(All, null, Type.EmptyTypes, null) != null ? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
                CopyFields(v, n, map);
                return n;
            }
            return Skip;
        }

        static Delegate Remap(Delegate d, Dictionary<object, object> map) => Delegate.Combine(d.GetInvocationList()
            .Select(p => p.Target is Object o && map.TryGetValue(o, out var m) ? Delegate.CreateDelegate(p.GetType(), m, p.Method) : p).ToArray());
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform m_transform;
        internal bool m_active = true, isAsset, dontDestroy;
        public int layer;

        public GameObject(string name) : this(name, false)
        {
        }

        internal GameObject(string name, bool rect)
        {
            this.name = name;
            isAsset = Engine.assetDepth > 0;
            Attach(rect ? new RectTransform() : new Transform());
            Engine.objects.Add(this);
        }

        public Transform transform => m_transform;
        public GameObject gameObject => this;
        public bool activeSelf => m_active;
        public bool activeInHierarchy => m_active && (m_transform.m_parent is null || m_transform.m_parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (m_active != value)
            {
                m_active = value;
                Engine.Sync(this);
            }
        }

        internal void Attach(Component c)
        {
            c.m_go = this;
            if (c is Transform t)
            {
                m_transform = t;
                components.Insert(0, t);
                return;
            }
            components.Add(c);
            if (c is MonoBehaviour mb)
            {
                Engine.behaviours.Add(mb);
            }
            if (c.ticks)
            {
                Engine.tickers.Add(c);
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(m_transform is RectTransform))
                {
                    MakeRect();
                }
                return m_transform;
            }
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(r.m_Type0) is null)
                {
                    AddComponent(r.m_Type0);
                }
            }
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (c is MonoBehaviour mb)
            {
                Engine.SyncBehaviour(mb);
            }
            return c;
        }

        // A UI object: the plain Transform becomes a RectTransform, as in the engine.
        void MakeRect()
        {
            var old = m_transform;
            var rt = new RectTransform { localPosition = old.localPosition, localRotation = old.localRotation, localScale = old.localScale, m_parent = old.m_parent, m_children = old.m_children };
            rt.m_children.ForEach(child => child.m_parent = rt);
            if (old.m_parent is not null)
            {
                old.m_parent.m_children[old.m_parent.m_children.IndexOf(old)] = rt;
            }
            components.Remove(old);
            old.destroyed = true;
            Attach(rt);
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Tree(includeInactive).SelectMany(go => go.components.OfType<T>()).ToArray();

        IEnumerable<GameObject> Tree(bool includeInactive) => includeInactive || activeInHierarchy
            ? new[] { this }.Concat(m_transform.m_children.SelectMany(t => t.gameObject.Tree(includeInactive)))
            : Enumerable.Empty<GameObject>();

        public T GetComponentInParent<T>()
        {
            for (var t = m_transform; t is not null; t = t.m_parent)
            {
                var c = t.gameObject.activeInHierarchy ? t.gameObject.GetComponent<T>() : default;
                if (c != null)
                {
                    return c;
                }
            }
            return default;
        }

        // Calls the method of that name (public or not) on each of the object's scripts, with or without the argument.
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            if (!activeInHierarchy)
            {
                return;
            }
            int received = 0;
            foreach (var mb in components.OfType<MonoBehaviour>().ToList())
            {
                var m = (value == null ? null : Messages.Find(mb.GetType(), methodName, new[] { value.GetType() }))
                    ?? Messages.Find(mb.GetType(), methodName, Type.EmptyTypes);
                if (m != null)
                {
                    received++;
                    mb.CallMethod(m, m.GetParameters().Length == 0 ? null : new[] { value });
                }
            }
            if (received == 0 && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError($"SendMessage {methodName} has no receiver!");
            }
        }

        // A name, or a path of names ("a/b"; "/a/b" from a root), of an active object in the scene.
        public static GameObject Find(string name)
        {
            var parts = name.Split('/');
            return Engine.objects.FirstOrDefault(go => !go.isAsset && go.activeInHierarchy && go.PathMatches(parts));
        }

        bool PathMatches(string[] parts)
        {
            var t = m_transform;
            for (int i = parts.Length - 1; i >= 0; i--, t = t.m_parent)
            {
                if (parts[i] == "" && i == 0)
                {
                    return t is null;
                }
                if (t is null || t.name != parts[i])
                {
                    return false;
                }
            }
            return true;
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject m_go;

        public GameObject gameObject => m_go;
        public Transform transform => m_go.m_transform;
        public override string name
        {
            get => m_go.name;
            set => m_go.name = value;
        }
        public T GetComponent<T>() => m_go.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => m_go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => m_go.GetComponentInParent<T>();

        internal virtual bool ticks => false;

        internal virtual void Tick(float dt)
        {
        }
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;

        public bool enabled
        {
            get => m_enabled;
            set
            {
                if (m_enabled != value)
                {
                    m_enabled = value;
                    if (this is MonoBehaviour mb)
                    {
                        Engine.SyncBehaviour(mb);
                    }
                }
            }
        }

        public bool isActiveAndEnabled => m_enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, enableCalled, started;

        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{name}' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = this, root = routine };
            c.stack.Push(routine);
            Engine.coroutines.Add(c);
            Engine.Advance(c);
            return c;
        }

        public void StopCoroutine(IEnumerator routine) => Engine.coroutines.Where(c => c.owner == this && c.root == routine).ToList().ForEach(c => c.done = true);
        public void StopAllCoroutines() => Engine.coroutines.Where(c => ReferenceEquals(c.owner, this)).ToList().ForEach(c => c.done = true);

        internal void CallStart()
        {
            started = true;
            if (Call(Messages.Start) is IEnumerator e)
            {
                StartCoroutine(e);
            }
        }

        internal object Call(int message) => Messages.Get(GetType(), message) is MethodInfo m ? CallMethod(m, null) : null;

        // Like the engine, a script's exception is logged and the frame goes on.
        internal object CallMethod(MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(this, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }
    }

    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform m_parent;
        [NonSerialized] internal List<Transform> m_children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent
        {
            get => m_parent;
            set => SetParent(value, true);
        }

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, m_parent) || (p is not null && p.IsChildOf(this)))
            {
                return;
            }
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            m_parent?.m_children.Remove(this);
            m_parent = p;
            p?.m_children.Add(this);
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                Vector3 ps = p is null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
            }
            Engine.Sync(gameObject);
        }

        static float Div(float a, float b) => b == 0 ? 0 : a / b;

        public Vector3 localEulerAngles
        {
            get => localRotation.eulerAngles;
            set => localRotation = Quaternion.Euler(value);
        }
        public Vector3 position
        {
            get => m_parent is null ? localPosition : m_parent.TransformPoint(localPosition);
            set => localPosition = m_parent is null ? value : m_parent.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => m_parent is null ? localRotation : m_parent.rotation * localRotation;
            set => localRotation = m_parent is null ? value : Quaternion.Inverse(m_parent.rotation) * value;
        }
        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value);
        }
        public Vector3 lossyScale => m_parent is null ? localScale : Vector3.Scale(m_parent.lossyScale, localScale);

        public Vector3 TransformPoint(Vector3 p)
        {
            var v = localPosition + localRotation * Vector3.Scale(localScale, p);
            return m_parent is null ? v : m_parent.TransformPoint(v);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var v = Quaternion.Inverse(localRotation) * ((m_parent is null ? p : m_parent.InverseTransformPoint(p)) - localPosition);
            return new Vector3(Div(v.x, localScale.x), Div(v.y, localScale.y), Div(v.z, localScale.z));
        }

        // World-space box around a local rectangle, for renderer and collider bounds.
        internal Bounds WorldBox(Vector2 min, Vector2 max)
        {
            var pts = new[] { TransformPoint(min), TransformPoint(max), TransformPoint(new Vector3(min.x, max.y)), TransformPoint(new Vector3(max.x, min.y)) };
            var b = new Bounds();
            b.SetMinMax(new Vector3(pts.Min(q => q.x), pts.Min(q => q.y), position.z), new Vector3(pts.Max(q => q.x), pts.Max(q => q.y), position.z));
            return b;
        }

        public int childCount => m_children.Count;
        public Transform root => m_parent is null ? this : m_parent.root;
        public Transform GetChild(int index) => m_children[index];
        public bool IsChildOf(Transform p) => ReferenceEquals(this, p) || (m_parent is not null && m_parent.IsChildOf(p));
        public IEnumerator GetEnumerator() => m_children.ToArray().GetEnumerator();

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (var part in n.Split('/'))
            {
                t = t?.m_children.FirstOrDefault(c => c.name == part);
            }
            return t;
        }

        public void SetSiblingIndex(int index)
        {
            if (m_parent is not null)
            {
                m_parent.m_children.Remove(this);
                m_parent.m_children.Insert(Mathf.Clamp(index, 0, m_parent.m_children.Count), this);
            }
        }

        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        /// <summary>
        /// The size is always just sizeDelta because this stub has no anchors, whereas in Unity
        /// stretched anchors add part of the parent's size to it.
        /// </summary>
        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);

        /// <summary>
        /// With no anchors, anchoredPosition here is simply the local x and y, whereas Unity
        /// measures it from the anchor reference point, which need not be the parent's origin.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        public void GetWorldCorners(Vector3[] corners)
        {
            Rect r = rect;
            corners[0] = TransformPoint(new Vector3(r.xMin, r.yMin));
            corners[1] = TransformPoint(new Vector3(r.xMin, r.yMax));
            corners[2] = TransformPoint(new Vector3(r.xMax, r.yMax));
            corners[3] = TransformPoint(new Vector3(r.xMax, r.yMin));
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public abstract class CustomYieldInstruction : YieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal double until;
        internal int frame;
        internal bool done;

        internal Coroutine()
        {
        }
    }
}
