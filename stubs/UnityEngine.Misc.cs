// Stand-in for Unity's services and plain components: time, input, prefs, scenes, resources, camera, 2D physics, rendering, animation, particles, audio, attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static int frameCount => Engine.frame;
    }

    /// <summary>
    /// Only Escape is defined here, while Unity's KeyCode names every key.
    /// </summary>
    public enum KeyCode
    {
        Escape = 27
    }

    public static class Input
    {
        static Vector3 position;
        static bool held, pendingDown, pendingUp, down, up;
        static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>(), keys = new HashSet<KeyCode>();

        public static Vector3 mousePosition => position;
        /// <summary>
        /// Only button 0 is tracked in this stub, so buttons 1 and 2 always give false, unlike
        /// Unity, which also reports the right and middle buttons.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && (held || down);
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);

        public static void SetMouse(Vector3 position, bool pressed)
        {
            Input.position = position;
            pendingDown |= pressed && !held;
            pendingUp |= !pressed && held;
            held = pressed;
        }

        public static void PressKey(KeyCode key) => pendingKeys.Add(key);

        internal static void BeginFrame()
        {
            down = pendingDown;
            up = pendingUp;
            pendingDown = pendingUp = false;
            keys.UnionWith(pendingKeys);
            pendingKeys.Clear();
        }

        internal static void EndFrame()
        {
            down = up = false;
            keys.Clear();
        }

        internal static void Clear()
        {
            EndFrame();
            held = pendingDown = pendingUp = false;
            pendingKeys.Clear();
            position = Vector3.zero;
        }
    }

    public static class PlayerPrefs
    {
        public static string folder = Environment.GetEnvironmentVariable("PREFS_DIR") ?? Path.Combine(Directory.GetCurrentDirectory(), "prefs");
        static Dictionary<string, object> data;
        static string loadedFrom;

        static string FilePath => Path.Combine(folder, "playerprefs.txt");

        static Dictionary<string, object> Data
        {
            get
            {
                if (data == null || loadedFrom != folder)
                {
                    data = new Dictionary<string, object>();
                    loadedFrom = folder;
                    if (File.Exists(FilePath))
                    {
                        foreach (var p in File.ReadAllLines(FilePath).Select(l => l.Split('\t')).Where(p => p.Length == 3))
                        {
                            string v = Uri.UnescapeDataString(p[2]);
                            data[Uri.UnescapeDataString(p[1])] = p[0] == "i" ? int.Parse(v, CultureInfo.InvariantCulture) : (object)v;
                        }
                    }
                }
                return data;
            }
        }

        static string Text(object v) => Convert.ToString(v, CultureInfo.InvariantCulture);

        public static void Save()
        {
            Directory.CreateDirectory(folder);
            File.WriteAllLines(FilePath, Data.Select(e => (e.Value is int ? "i" : "s") + "\t"
                + Uri.EscapeDataString(e.Key) + "\t" + Uri.EscapeDataString(Text(e.Value))));
        }

        // Written through at once, so a run that ends without Save keeps its values.
        static void Set(string key, object value)
        {
            Data[key] = value;
            Engine.Print($"[prefs] {key} = {Text(value)}");
            Save();
        }

        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static int GetInt(string key, int defaultValue = 0) => Data.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Data.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => Data.ContainsKey(key);

        public static void DeleteAll()
        {
            Data.Clear();
            Save();
        }

        internal static void Unload() => data = null;
    }

    public static class Application
    {
        /// <summary>
        /// Only prints the address in this stub; Unity opens it with the system's handler.
        /// </summary>
        public static void OpenURL(string url) => Engine.Print("[url] " + url);

        /// <summary>
        /// Only logs and sets a flag for the engine loop here; Unity closes the player.
        /// </summary>
        public static void Quit()
        {
            Engine.Print("[quit]");
            Engine.quitRequested = true;
        }
    }

    public static class Debug
    {
        static void Write(object message) => Engine.Print("[log] " + (message?.ToString() ?? "Null"));

        public static void Log(object message) => Write(message);
        /// <summary>
        /// Warnings and errors get the same prefix as plain logs in this stub, unlike Unity, which
        /// records each with its own log type.
        /// </summary>
        public static void LogWarning(object message) => Write(message);
        public static void LogError(object message) => Write(message);

        public static void LogException(Exception exception)
        {
            Engine.lastException = exception;
            string at = exception.StackTrace?.Split('\n').FirstOrDefault()?.Trim();
            Write($"{exception.GetType().Name}: {exception.Message}" + (at != null ? " " + at : ""));
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Func<GameObject>> builders = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static void Register(string path, Func<GameObject> build) => builders[path] = build;

        public static T Load<T>(string path) where T : Object
        {
            if (builders.TryGetValue(path, out var build))
            {
                if (!assets.TryGetValue(path, out var a) || !a)
                {
                    Engine.assetDepth++;
                    try
                    {
                        assets[path] = a = build();
                    }
                    finally
                    {
                        Engine.assetDepth--;
                    }
                }
                var go = (GameObject)a;
                return go as T ?? (typeof(Component).IsAssignableFrom(typeof(T)) ? go.GetComponent<T>() : null);
            }
            var type = typeof(T);
            string key = type.Name + ":" + path;
            if (!assets.TryGetValue(key, out var o) || !o)
            {
                // A path with no registered builder still gives a placeholder object of these
                // types here, where Unity returns null for an asset it cannot find.
                o = type == typeof(Sprite) ? Sprite.Create(null, new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f))
                    : type == typeof(Texture2D) ? new Texture2D(100, 100)
                    : type == typeof(AudioClip) ? new AudioClip()
                    : type == typeof(Material) ? new Material((Shader)null)
                    : (Object)null;
                if (o is null)
                {
                    return null;
                }
                o.name = path;
                assets[key] = o;
            }
            return (T)o;
        }

        internal static void Clear() => assets.Clear();
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Takes the first enabled camera on an active object, with no check of the MainCamera tag
        /// that Unity's Camera.main requires.
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (var go in Engine.objects)
                {
                    var c = go.isAsset || !go.activeInHierarchy ? null : go.GetComponent<Camera>();
                    if (c is not null && c.enabled)
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        // Screen point == world point.
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// The camera argument is ignored and the screen point is taken as a world point on the
        /// rectangle's plane, so this always returns true, even where Unity's projection through a
        /// camera would fail.
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = rect.InverseTransformPoint(new Vector3(screenPoint.x, screenPoint.y, rect.position.z));
            return true;
        }

        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = new Vector3(screenPoint.x, screenPoint.y, rect.position.z);
            return true;
        }

        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => new Vector2(worldPoint.x, worldPoint.y);

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam = null)
        {
            ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out var local);
            return rect.rect.Contains(local);
        }
    }

    public struct LayerMask
    {
        /// <summary>
        /// Only the built-in layer names are known, so any user-defined layer name gives -1 here.
        /// </summary>
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        public static int NameToLayer(string layerName) => string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(names, layerName);
    }

    public static class Physics2D
    {
        public const int AllLayers = -1;

        public static Collider2D OverlapPoint(Vector2 point, int layerMask = AllLayers) => OverlapPointAll(point, layerMask).FirstOrDefault();

        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = AllLayers)
        {
            var list = new List<Collider2D>();
            foreach (var go in Engine.objects)
            {
                if (!go.isAsset && go.activeInHierarchy && (layerMask & (1 << go.layer)) != 0)
                {
                    list.AddRange(go.components.OfType<Collider2D>().Where(c => c.enabled && c.OverlapPoint(point)));
                }
            }
            return list.OrderBy(c => c.transform.position.z).ToArray();
        }
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }
        public bool isTrigger { get; set; }
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
        public virtual bool OverlapPoint(Vector2 point) => false;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        public override Bounds bounds => transform.WorldBox(offset - size / 2f, offset + size / 2f);

        public override bool OverlapPoint(Vector2 point)
        {
            var s = transform.lossyScale;
            if (s.x == 0 || s.y == 0)
            {
                return false;
            }
            Vector2 l = transform.InverseTransformPoint(new Vector3(point.x, point.y, transform.position.z));
            return Math.Abs(l.x - offset.x) <= size.x / 2f && Math.Abs(l.y - offset.y) <= size.y / 2f;
        }
    }

    public class Renderer : Component
    {
        Material shared;
        [NonSerialized] bool instanced;

        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }

        // As in the engine: the first read makes this renderer's own copy of the shared material.
        public Material material
        {
            get
            {
                if (!instanced)
                {
                    shared = shared ? new Material(shared) { name = shared.name + " (Instance)" } : new Material((Shader)null) { name = "Default-Material" };
                    instanced = true;
                }
                return shared;
            }
            set
            {
                shared = value;
                instanced = true;
            }
        }

        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;

        public override Bounds bounds => sprite ? transform.WorldBox(-sprite.pivot / sprite.pixelsPerUnit, (sprite.rect.size - sprite.pivot) / sprite.pixelsPerUnit) : base.bounds;
    }

    public sealed class Sprite : Object
    {
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        /// <summary>
        /// Fixed at 100 in this stub; Unity's Sprite.Create takes pixels per unit as an argument,
        /// with 100 as the default.
        /// </summary>
        public float pixelsPerUnit => 100f;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
            => new Sprite { rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height) };
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
        /// <summary>
        /// Width and height are ignored in this stub.
        /// </summary>
        public Texture2D(int width, int height)
        {
        }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Always returns a new shader, even for a name that does not exist, unlike Unity, which
        /// gives null.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        Dictionary<string, object> props = new Dictionary<string, object>();

        /// <summary>
        /// The shader argument is ignored in this stub.
        /// </summary>
        public Material(Shader shader)
        {
        }

        public Material(Material source)
        {
            props = new Dictionary<string, object>(source.props);
            name = source.name;
        }

        public Texture mainTexture
        {
            get => props.TryGetValue("_MainTex", out var v) ? (Texture)v : null;
            set => SetTexture("_MainTex", value);
        }

        public void SetFloat(string name, float value) => props[name] = value;
        public void SetTexture(string name, Texture value) => props[name] = value;
    }

    public sealed class AnimationClip : Object
    {
        public float length { get; set; } = 1f;
    }

    public sealed class AnimationState
    {
        internal AnimationState()
        {
        }

        public string name { get; set; }
        public AnimationClip clip { get; internal set; }
        public float speed { get; set; } = 1f;
        [field: NonSerialized] public float time { get; set; }
        [field: NonSerialized] public bool enabled { get; set; }
        public float length => clip ? clip.length : 0f;

        internal void Stop()
        {
            enabled = false;
            time = 0f;
        }
    }

    public sealed class Animation : Behaviour
    {
        List<AnimationState> states = new List<AnimationState>();

        public AnimationClip clip { get; set; }
        public AnimationState this[string name] => states.Find(s => s.name == name);
        public AnimationClip GetClip(string name) => this[name]?.clip;

        public void AddClip(AnimationClip clip, string newName)
        {
            var s = this[newName];
            if (s == null)
            {
                states.Add(s = new AnimationState { name = newName });
            }
            s.clip = clip;
        }

        public bool Play() => clip && Play(clip.name);

        // Time is kept, so a state set to the end with speed -1 plays backwards.
        public bool Play(string animation)
        {
            if (this[animation] == null && clip && clip.name == animation)
            {
                AddClip(clip, animation);
            }
            var state = this[animation];
            if (state == null)
            {
                Debug.LogWarning($"The animation state {animation} could not be played because it couldn't be found!");
                return false;
            }
            states.Where(s => s != state && s.enabled).ToList().ForEach(s => s.Stop());
            state.enabled = true;
            Engine.Print($"[anim] {name} {animation}");
            return true;
        }

        public void Rewind() => states.ForEach(s => s.time = 0f);
        public void Rewind(string name) => states.Where(s => s.name == name).ToList().ForEach(s => s.time = 0f);

        internal override bool ticks => true;

        internal override void Tick(float dt)
        {
            if (!isActiveAndEnabled)
            {
                return;
            }
            foreach (var s in states.Where(s => s.enabled))
            {
                s.time += dt * s.speed;
                if (s.speed >= 0 ? s.time >= s.length : s.time <= 0)
                {
                    s.Stop();
                }
            }
        }
    }

    public class Animator : Behaviour
    {
        /// <summary>
        /// Only prints the state name here; no state machine runs.
        /// </summary>
        public void Play(string stateName) => Engine.Print($"[anim] {name} {stateName}");
    }

    public class ParticleSystem : Component
    {
        public void Play()
        {
            Engine.Print("[particle] " + name);
        }

        /// <summary>
        /// Empty in this stub; Unity stops emitting particles.
        /// </summary>
        public void Stop()
        {
        }
    }

    public sealed class AudioClip : Object
    {
        public float length { get; set; } = 1f;
    }

    public class AudioSource : Behaviour
    {
        [NonSerialized] bool playing;
        [NonSerialized] float delay;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        [field: NonSerialized] public float time { get; set; }

        public void Play() => PlayDelayed(0f);

        public void PlayDelayed(float delay)
        {
            if (!clip)
            {
                return;
            }
            playing = true;
            time = 0f;
            this.delay = delay;
            if (delay <= 0f)
            {
                Engine.Print("[audio] play " + clip.name);
            }
        }

        public void Stop()
        {
            if (playing)
            {
                Engine.Print("[audio] stop " + clip?.name);
            }
            playing = false;
            time = 0f;
        }

        internal override bool ticks => true;

        internal override void Tick(float dt)
        {
            if (!playing)
            {
                return;
            }
            if (delay > 0f)
            {
                delay -= dt;
                if (delay <= 0f)
                {
                    Engine.Print("[audio] play " + clip?.name);
                }
                return;
            }
            time += dt;
            float length = clip ? clip.length : 1f;
            if (loop)
            {
                time = length > 0 ? Mathf.Repeat(time, length) : 0f;
            }
            else if (time >= length)
            {
                playing = false;
                time = 0f;
            }
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public enum RuntimeInitializeLoadType { BeforeSceneLoad }

    // Static methods the engine calls once when the game starts, before the first scene load.
    [AttributeUsage(AttributeTargets.Method)]
    public class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
        public RuntimeInitializeOnLoadMethodAttribute(RuntimeInitializeLoadType loadType)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0;

        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static string active = "";

        public static void Register(string name, Action build) => builders[name] = build;
        public static Scene GetActiveScene() => new Scene { name = active };

        // Inside a frame the load happens at its end, as the engine loads on the next frame.
        public static void LoadScene(string sceneName)
        {
            if (!builders.ContainsKey(sceneName))
            {
                Debug.LogError($"Scene '{sceneName}' couldn't be loaded because it has not been added to the build settings");
            }
            else if (Engine.inFrame)
            {
                Engine.pendingScene = sceneName;
            }
            else
            {
                Load(sceneName);
            }
        }

        static bool started;

        static void RunInitializers()
        {
            var assemblies = AppDomain.CurrentDomain.GetAssemblies().ToList();
            foreach (var name in assemblies.ToArray().SelectMany(a => a.GetReferencedAssemblies()))
            {
                try { assemblies.Add(System.Reflection.Assembly.Load(name)); } catch (Exception) { }
            }
            string engine = typeof(SceneManager).Assembly.GetName().Name;
            var methods = assemblies.Distinct().Where(a => a.GetReferencedAssemblies().Any(r => r.Name == engine)).SelectMany(a => a.GetTypes())
                .SelectMany(t => t.GetMethods(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
                .Where(m => m.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute), false));
            foreach (var m in methods)
            {
                m.Invoke(null, null);
            }
        }

        internal static void Load(string name)
        {
            if (!started)
            {
                started = true;
                RunInitializers();
            }
            Engine.Print("[scene] " + name);
            foreach (var go in Engine.objects.ToArray())
            {
                if (go.transform.m_parent is null && !go.isAsset && !go.dontDestroy)
                {
                    Engine.DestroyNow(go);
                }
            }
            active = name;
            Engine.hold++;
            try
            {
                builders[name]();
            }
            finally
            {
                Engine.Release();
            }
        }

        internal static void Clear()
        {
            active = "";
            started = false;
        }
    }
}
