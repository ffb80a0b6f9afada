// Stand-in for the Unity engine (UnityEngine), which cannot run here: only the members that src/
// calls, doing what the game needs of them. The player (Player.cs) builds the scene and runs frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public class Object
    {
        // every GameObject of the scene, in creation order; prefabs are taken out when registered
        internal static List<GameObject> all = new List<GameObject>();
        internal bool destroyed;
        string _name;

        public virtual string name { get => _name; set => _name = value; }

        public static implicit operator bool(Object o) => o != null && !o.destroyed;

        // A fresh copy of a prefab with its children and components; fields that point inside the
        // prefab point into the copy.
        public static Object Instantiate(Object original)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = ((GameObject)original).Copy(null, map);
            copy.name += "(Clone)";
            foreach (Component c in map.Values.OfType<Component>())
                for (Type t = c.GetType(); t != typeof(Object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.GetValue(c) is Object o && map.TryGetValue(o, out Object mapped))
                            f.SetValue(c, mapped);
            return copy;
        }

        public static void Destroy(Object o)
        {
            // Unity's Destroy also takes a component and removes things at the end of the frame.
            // This cast takes only a GameObject, and the object leaves the scene at once.
            var go = (GameObject)o;
            go.transform.SetParent(null);
            go.Remove(true);
        }

        public static Object FindObjectOfType(Type type)
        {
            return all.Where(g => g.activeInHierarchy).SelectMany(g => g.components).FirstOrDefault(type.IsInstanceOfType);
        }

        // runs one frame: Start for every behaviour not yet started, then Update, then coroutines
        internal static void Frame()
        {
            for (bool again = true; again;) {
                again = false;
                foreach (MonoBehaviour b in Behaviours().Where(b => !b.started)) {
                    b.started = true;
                    b.Call("Start");
                    again = true;
                }
            }
            foreach (MonoBehaviour b in Behaviours()) b.Call("Update");
            foreach (MonoBehaviour b in Behaviours()) b.RunCoroutines();
            Time.time += Time.deltaTime;
        }

        static List<MonoBehaviour> Behaviours()
        {
            return all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        bool active = true;

        public Transform transform { get; private set; }
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name) : this(name, new Transform()) { }

        internal GameObject(string name, Transform t)
        {
            this.name = name;
            all.Add(this);
            Add(t);
        }

        internal Component Add(Component c)
        {
            c.gameObject = this;
            if (c is Transform t) transform = t;
            components.Add(c);
            return c;
        }

        public Component AddComponent(Type type) => Add((Component)Activator.CreateInstance(type));
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>
        /// Unity calls OnEnable or OnDisable on the object's behaviours here, but this stub only
        /// sets the flag.
        /// </summary>
        public void SetActive(bool value) { active = value; }

        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        // itself first, then its children depth first
        public T GetComponentInChildren<T>()
        {
            // Unity's overload without an argument skips inactive objects, but this one also
            // searches inactive children.
            T mine = GetComponent<T>();
            if (mine != null) return mine;
            return transform.children.Select(c => c.gameObject.GetComponentInChildren<T>()).FirstOrDefault(x => x != null);
        }

        // active objects only
        public static GameObject Find(string name) => all.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

        internal GameObject Copy(Transform parent, Dictionary<Object, Object> map)
        {
            var t = (Transform)transform.Clone();
            t.children = new List<Transform>();
            t._parent = null;
            var copy = new GameObject(name, t) { active = active };
            map[this] = copy;
            map[transform] = t;
            foreach (Component c in components.Where(c => c != transform)) map[c] = copy.Add(c.Clone());
            t.SetParent(parent);
            foreach (Transform child in transform.children) child.gameObject.Copy(t, map);
            return copy;
        }

        // takes it and its children out of the scene; a prefab is taken out but not destroyed
        internal void Remove(bool destroy)
        {
            destroyed = destroy;
            all.Remove(this);
            foreach (Transform child in transform.children) child.gameObject.Remove(destroy);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();

        internal virtual Component Clone() => (Component)MemberwiseClone();
    }

    public class Behaviour : Component { }

    public class MonoBehaviour : Behaviour
    {
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal bool started;
        List<IEnumerator> routines = new List<IEnumerator>();

        internal override Component Clone()
        {
            var b = (MonoBehaviour)base.Clone();
            b.started = false;
            b.routines = new List<IEnumerator>();
            return b;
        }

        // calls Start or Update of any access; an exception is logged and the frame goes on
        internal void Call(string method)
        {
            if (!methods.TryGetValue((GetType(), method), out MethodInfo m))
                methods[(GetType(), method)] = m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            try {
                m?.Invoke(this, null);
            } catch (TargetInvocationException e) {
                Debug.LogError(e.InnerException.ToString());
            }
        }

        // runs to the first yield now; a yield resumes next frame
        public void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext()) routines.Add(routine);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            routines.Remove(routine);
        }

        internal void RunCoroutines()
        {
            foreach (IEnumerator r in routines.ToList())
                if (routines.Contains(r) && !r.MoveNext()) routines.Remove(r);
        }
    }

    public class Transform : Component
    {
        internal Transform _parent;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Quaternion localRotation = Quaternion.identity;

        public Transform parent { get => _parent; set => SetParent(value); }

        public Vector3 position {
            // Unity applies the parent's rotation and scale to localPosition, but here the
            // parent's position is only added, so localScale and localRotation never move a child.
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public void SetParent(Transform p)
        {
            _parent?.children.Remove(this);
            _parent = p;
            p?.children.Add(this);
        }

        public void SetPositionAndRotation(Vector3 p, Quaternion r) { position = p; localRotation = r; }
        public void SetLocalPositionAndRotation(Vector3 p, Quaternion r) { localPosition = p; localRotation = r; }
    }

    public class RectTransform : Transform
    {
        public Rect rect;
    }

    public struct Rect
    {
        public float width, height;
        public Rect(float width, float height) { this.width = width; this.height = height; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    public struct Quaternion
    {
        public static Quaternion identity => new Quaternion();
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color red => new Color(1, 0, 0, 1);
        public static Color green => new Color(0, 1, 0, 1);
    }

    public class Camera : Behaviour
    {
        public static Camera main => (Camera)FindObjectOfType(typeof(Camera));

        // the screen is drawn nowhere, so screen and world coordinates are the same
        public Vector3 ScreenToWorldPoint(Vector3 p) => p;
    }

    // a named blank; length is how long it sounds once played
    public class AudioClip : Object
    {
        public float length;
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class Texture2D : Object { }

    public class ScriptableObject : Object { }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    // prints what it plays and stops; a clip ends by itself after its length
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        bool playing;
        float started;

        public bool isPlaying => playing && Time.time < started + clip.length;

        public void Play()
        {
            playing = true;
            started = Time.time;
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "audio: play {0} {1:0.00}", clip.name, volume));
        }

        public void Stop()
        {
            if (playing) Console.WriteLine("audio: stop " + clip.name);
            playing = false;
        }
    }

    public static class Resources
    {
        internal static Dictionary<string, Object> assets = new Dictionary<string, Object>();

        internal static void Register(string path, Object asset)
        {
            assets[path] = asset;
            if (asset is GameObject go) go.Remove(false);
        }

        public static Object Load(string path) => assets.TryGetValue(path, out Object o) ? o : null;
        public static T Load<T>(string path) where T : Object => Load(path) as T;
    }

    public static class Time
    {
        public static float time;
        /// <summary>
        /// Unity's deltaTime is the measured length of the last frame, but here every frame is
        /// exactly 1/60 s, so Time.time is 1 after 60 frames.
        /// </summary>
        public static float deltaTime => 1f / 60;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("error: " + message); }
        public static void Assert(bool condition, string message) { if (!condition) Console.WriteLine("assert: " + message); }
    }

    public static class Mathf
    {
        public static int Abs(int x) => Math.Abs(x);
    }

    public static class Application
    {
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

        // PERSISTENT_DATA_PATH when it is set, else a folder of this user's
        public static string persistentDataPath {
            get {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "piano-ear-trainer");
                Directory.CreateDirectory(path);
                return path;
            }
        }
    }

    // kept as key=value lines in a file in the persistent folder
    public static class PlayerPrefs
    {
        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.txt");

        static Dictionary<string, int> Read()
        {
            if (!File.Exists(FilePath)) return new Dictionary<string, int>();
            return File.ReadAllLines(FilePath).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]));
        }

        public static int GetInt(string key, int defaultValue) => Read().TryGetValue(key, out int v) ? v : defaultValue;

        public static void SetInt(string key, int value)
        {
            Dictionary<string, int> prefs = Read();
            prefs[key] = value;
            File.WriteAllLines(FilePath, prefs.Select(p => p.Key + "=" + p.Value));
        }

        /// <summary>
        /// Unity writes PlayerPrefs to disk on Save or on quit, but here SetInt already writes the
        /// file, so Save is empty.
        /// </summary>
        public static void Save() { }
    }

    // the public fields of [Serializable] classes
    public static class JsonUtility
    {
        static JsonSerializerOptions Options(bool pretty) => new JsonSerializerOptions {
            IncludeFields = true,
            WriteIndented = pretty,
            NumberHandling = System.Text.Json.Serialization.JsonNumberHandling.AllowNamedFloatingPointLiterals
        };

        /// <summary>
        /// Unity's JsonUtility writes public fields and [SerializeField] private ones but no
        /// properties. System.Text.Json with IncludeFields writes public fields and public
        /// properties and skips private fields, whatever their attribute.
        /// </summary>
        public static string ToJson(object obj, bool prettyPrint) => JsonSerializer.Serialize(obj, obj.GetType(), Options(prettyPrint));
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, Options(false));
    }
}
