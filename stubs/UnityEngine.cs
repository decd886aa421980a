// Stand-in for the Unity engine (not rebuilt): the members that src/ calls, run as the engine
// runs the scripts, plus Engine, the host calls through which example/ and the tests build the
// scenes, run the frames and press keys. Nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        class Routine { public MonoBehaviour owner; public IEnumerator it; public double due; public int frame; }

        public static readonly List<GameObject> Objects = new List<GameObject>();
        public static string SceneName;
        public static bool Running;
        static (string name, Action build)[] scenes;
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<(GameObject obj, double due)> destroys = new List<(GameObject, double)>();
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static double now;
        static int frame;

        /// <summary>Unloads everything, kept objects too, loads scene 0 and runs its first frame.</summary>
        public static void Play(params (string name, Action build)[] buildScenes)
        {
            foreach (GameObject o in Objects.ToArray())
                Remove(o);
            scenes = buildScenes;
            destroys.Clear();
            keys.Clear();
            Time.timeScale = 1f;
            Running = true;
            Load(0);
            Frame();
        }

        public static GameObject Prefab(string name)
        {
            GameObject o = new GameObject(name);
            Objects.Remove(o);
            o.loaded = false;
            return o;
        }

        public static void Press(KeyCode key) => keys.Add(key);

        /// <summary>One frame: deltaTime set, Start for new behaviours, Update, coroutines resumed,
        /// delayed Destroys done, the keys pressed for it released.</summary>
        public static void Frame()
        {
            Time.deltaTime = 1f / 60f * Time.timeScale;
            now += Time.deltaTime;
            frame++;
            foreach (MonoBehaviour b in Behaviours(false))
                if (b.gameObject.loaded)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            foreach (MonoBehaviour b in Behaviours(true))
                if (b.gameObject.loaded)
                    Call(b, "Update");
            foreach (Routine r in routines.ToArray())
                if (r.frame < frame && now >= r.due - 1e-6 && routines.Contains(r))
                    Step(r);
            foreach ((GameObject obj, double due) d in destroys.ToArray())
                if (now >= d.due - 1e-6)
                {
                    destroys.Remove(d);
                    Remove(d.obj);
                }
            keys.Clear();
        }

        /// <summary>
        /// Unlike Unity, only an object's own activeSelf counts, so a behaviour under an inactive
        /// parent still gets Start and Update.
        /// </summary>
        static List<MonoBehaviour> Behaviours(bool started) =>
            Objects.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<MonoBehaviour>())
                .Where(b => b.started == started).ToList();

        internal static void Call(MonoBehaviour b, string method) =>
            b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, null, null);

        internal static void Wake(MonoBehaviour b)
        {
            if (!b.gameObject.loaded)
                return;
            Call(b, "Awake");
            if (b.gameObject.activeSelf)
                Call(b, "OnEnable");
        }

        internal static void Run(MonoBehaviour owner, IEnumerator it)
        {
            Routine r = new Routine { owner = owner, it = it };
            routines.Add(r);
            Step(r);
        }

        static void Step(Routine r)
        {
            if (!r.it.MoveNext())
            {
                routines.Remove(r);
                return;
            }
            r.due = now + (r.it.Current is WaitForSeconds w ? w.seconds : 0);
            r.frame = frame;
        }

        internal static void Destroy(GameObject obj, float t) => destroys.Add((obj, now + t));

        static void Remove(GameObject o)
        {
            if (!o.loaded)
                return;
            o.loaded = false;
            Objects.Remove(o);
            // A removed object gets OnDisable but no OnDestroy, unlike Unity, which calls both.
            routines.RemoveAll(r => r.owner.gameObject == o);
            if (o.activeSelf)
                foreach (MonoBehaviour b in o.components.OfType<MonoBehaviour>())
                    Call(b, "OnDisable");
        }

        internal static void Load(int index)
        {
            foreach (GameObject o in Objects.ToArray())
                if (!o.kept)
                    Remove(o);
            SceneName = scenes[index].name;
            scenes[index].build();
        }

        internal static void Load(string name) => Load(Array.FindIndex(scenes, s => s.name == name));

        internal static void Quit()
        {
            foreach (MonoBehaviour b in Objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList())
                Call(b, "OnApplicationQuit");
            Running = false;
        }

        /// <summary>
        /// Unlike Unity's Instantiate, only the object's own components are copied, not its
        /// children.
        /// </summary>
        internal static GameObject Clone(GameObject original, Vector3 position, Transform parent)
        {
            GameObject copy = new GameObject(original.name + "(Clone)");
            copy.transform.position = position;
            copy.transform.parent = parent;
            Dictionary<object, object> map = new Dictionary<object, object> { [original] = copy, [original.transform] = copy.transform };
            foreach (Component c in original.components.Where(c => c != original.transform))
                map[c] = c.CopyTo(copy);
            foreach (Component c in copy.components)
                for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.GetValue(c) is Object v && map.TryGetValue(v, out object to))
                            f.SetValue(c, to);
            foreach (MonoBehaviour b in copy.components.OfType<MonoBehaviour>().ToList())
                Wake(b);
            return copy;
        }
    }

    public class Object
    {
        public string name;

        public static GameObject Instantiate(GameObject original) => Engine.Clone(original, original.transform.position, null);

        /// <summary>
        /// The rotation is ignored in this stub, unlike Unity, which applies it to the copy.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) => Engine.Clone(original, position, null);

        public static GameObject Instantiate(GameObject original, Transform parent) => Engine.Clone(original, original.transform.position, parent);

        public static void Destroy(GameObject obj, float t = 0f) => Engine.Destroy(obj, t);

        public static void DontDestroyOnLoad(Object target) => ((target as Component)?.gameObject ?? (GameObject)target).kept = true;
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool loaded = true, kept;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.Objects.Add(this);
        }

        public Transform transform { get; }
        public GameObject gameObject => this;
        public bool activeSelf { get; private set; } = true;

        /// <summary>
        /// Unlike Unity, the change does not reach child objects: their behaviours get no OnEnable
        /// or OnDisable.
        /// </summary>
        public void SetActive(bool value)
        {
            if (activeSelf == value)
                return;
            activeSelf = value;
            if (loaded)
                foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList())
                    Engine.Call(b, value ? "OnEnable" : "OnDisable");
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T { gameObject = this };
            components.Add(c);
            if (c is MonoBehaviour b)
                Engine.Wake(b);
            return c;
        }

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

        public T[] GetComponents<T>() where T : Component => components.OfType<T>().ToArray();

        public T GetComponentInChildren<T>() where T : Component =>
            GetComponent<T>() ?? transform.children.Select(c => c.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);

        public static GameObject Find(string name) => Engine.Objects.FirstOrDefault(o => o.activeSelf && o.name == name);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();

        internal Component CopyTo(GameObject to)
        {
            // Fields are copied shallowly, so a list field is one list shared by original and
            // clone, unlike Unity, which copies serialized lists.
            Component c = (Component)MemberwiseClone();
            c.gameObject = to;
            to.components.Add(c);
            if (c is MonoBehaviour b)
                b.started = false;
            return c;
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public void StartCoroutine(IEnumerator routine) => Engine.Run(this, routine);

        public static void print(object message) => Console.WriteLine(message);
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Vector3 eulerAngles;
        public Vector3 forward = new Vector3(0, 0, 1);
        public readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        /// <summary>
        /// Euler angles are added axis by axis, unlike Unity, which composes rotations; the two
        /// agree for turns about a single axis.
        /// </summary>
        public void Rotate(Vector3 eulers) => eulerAngles = eulerAngles + eulers;

        /// <summary>
        /// Only forward changes here; Unity's LookAt rotates the whole transform.
        /// </summary>
        public void LookAt(Vector3 worldPosition)
        {
            Vector3 d = worldPosition - position;
            forward = d * (1f / (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z));
        }

        // Setting the parent again moves this transform to the end of its children.
        public void SetAsLastSibling() => parent = parent;
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 MoveTowards(Vector2 current, Vector2 target, float maxDistanceDelta)
        {
            float dx = target.x - current.x, dy = target.y - current.y;
            float distance = (float)Math.Sqrt(dx * dx + dy * dy);
            if (distance <= maxDistanceDelta || distance == 0)
                return target;
            return new Vector2(current.x + dx / distance * maxDistanceDelta, current.y + dy / distance * maxDistanceDelta);
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        /// <summary>
        /// Exact comparison, unlike Unity's, which treats very close vectors as equal.
        /// </summary>
        public static bool operator ==(Vector3 a, Vector3 b) => a.x == b.x && a.y == b.y && a.z == b.z;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public override bool Equals(object other) => other is Vector3 v && this == v;
        public override int GetHashCode() => (x, y, z).GetHashCode();
    }

    public struct Quaternion
    {
        public static Quaternion identity => new Quaternion();
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime { get; internal set; } = 1f / 60f;
    }

    public static class Application
    {
        public static int targetFrameRate;

        public static void Quit() => Engine.Quit();
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Engine.keys.Contains(key);
    }

    public static class Resources
    {
        /// <summary>
        /// Always makes a new object named by the path, never null, unlike Unity, which gives null
        /// when nothing is found there.
        /// </summary>
        public static T Load<T>(string path) where T : Object, new() => new T { name = path };
    }

    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public class Camera : Component
    {
        public float aspect, orthographicSize;

        /// <summary>
        /// The first object with a Camera, active or not, unlike Unity, which looks for an enabled
        /// camera tagged MainCamera.
        /// </summary>
        public static Camera main => Engine.Objects.Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);
    }

    public class AudioSource : Component
    {
        public readonly List<AudioClip> played = new List<AudioClip>();

        public void PlayOneShot(AudioClip clip) => played.Add(clip);
    }

    public class Animator : Component
    {
        public readonly List<string> triggers = new List<string>();

        public void SetTrigger(string name) => triggers.Add(name);
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;

        public void Play() => isPlaying = true;
    }

    public class Rigidbody : Component
    {
        public Vector3 force;

        public void AddForce(Vector3 f) => force = force + f;
    }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    public class HideInInspector : Attribute { }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// The scene loads within this call, unlike Unity, where LoadScene finishes in the next
        /// frame.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex) => Engine.Load(sceneBuildIndex);

        public static void LoadScene(string sceneName) => Engine.Load(sceneName);
    }
}

namespace UnityEngine.UI
{
    /// <summary>The base of the UI components that draw (TextMeshProUGUI here).</summary>
    public class Graphic : MonoBehaviour { }
}
