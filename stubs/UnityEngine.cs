// A plain stand-in for the Unity engine, which does not run outside Unity. It holds only the types
// and members that src/ and the host in example/ call, each doing its work in plain C#: objects and
// components, the frame loop, scenes, time, touches and PlayerPrefs. What a screen or a speaker would
// show is written to standard output, a line each.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        public static implicit operator bool(Object o) => o != null && !o.destroyed;

        public static Object FindObjectOfType(Type type) =>
            Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).FirstOrDefault(type.IsInstanceOfType);

        public static void Destroy(Object o) => Engine.destroys.Add(o);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        public static void print(object message) => Console.WriteLine(message);

        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, 0);

        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Engine.invokes.Add(new Engine.Pending { owner = this, method = methodName, due = Engine.time + time, repeat = repeatRate });

        public void CancelInvoke() => Engine.invokes.RemoveAll(p => p.owner == this);

        public void StartCoroutine(string methodName) =>
            StartCoroutine((IEnumerator)GetType().GetMethod(methodName, Engine.Methods).Invoke(this, null));

        public void StartCoroutine(IEnumerator routine)
        {
            var pending = new Engine.Pending { owner = this, routine = routine };
            if (Engine.Step(pending)) {
                Engine.routines.Add(pending);
            }
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }
        public bool activeInHierarchy => activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        /// <summary>
        /// Unity calls OnEnable and OnDisable on SetActive; here only Awake runs, for behaviours
        /// not yet awoken, and not while a scene is building.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
            if (value && !Engine.building) {
                Engine.Awake(this);
            }
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        /// <summary>
        /// Unity calls Awake at once when a behaviour is added to an active object; here nothing is
        /// called, and Awake waits for LoadScene or SetActive(true).
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        /// <summary>
        /// In Unity a tag that is not defined throws; here any string just finds no match and gives
        /// null.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Engine.objects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
    }

    public class Transform : Component
    {
        Transform parentTransform;
        public readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation;

        public Transform parent
        {
            get => parentTransform;
            set {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        // Rotation aside: a child sits at its parent's position plus its own offset.
        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public Transform GetChild(int index) => children[index];

        /// <summary>
        /// Unity's LookAt sets the world rotation; here the result goes into localRotation with no
        /// regard for a parent's rotation.
        /// </summary>
        public void LookAt(Transform target)
        {
            var d = target.position - position;
            const float degrees = (float)(180 / Math.PI);
            localRotation = Quaternion.Euler(-MathF.Atan2(d.y, MathF.Sqrt(d.x * d.x + d.z * d.z)) * degrees, MathF.Atan2(d.x, d.z) * degrees, 0);
        }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            var d = target - current;
            var distance = MathF.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
            return distance <= maxDistanceDelta ? target : current + d * (maxDistanceDelta / distance);
        }
    }

    // Holds the Euler angles it was made from.
    public struct Quaternion
    {
        /// <summary>
        /// Unity reports eulerAngles normalized to 0 to 360; here they stay as given, so a swing to
        /// -60 reads -60, not 300.
        /// </summary>
        public Vector3 eulerAngles;
        public static Quaternion Euler(float x, float y, float z) => new Quaternion { eulerAngles = new Vector3(x, y, z) };
    }

    public static class Mathf
    {
        public static float Clamp01(float value) => Math.Clamp(value, 0f, 1f);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static int Range(int min, int max) => random.Next(min, max);
    }

    // The values live in PlayerPrefs.txt in the working folder, a key=value line each.
    public static class PlayerPrefs
    {
        const string file = "PlayerPrefs.txt";
        static SortedDictionary<string, int> values;

        public static SortedDictionary<string, int> All => values ??= new SortedDictionary<string, int>(File.Exists(file)
            ? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>(), StringComparer.Ordinal);

        public static int GetInt(string key) => All.TryGetValue(key, out var value) ? value : 0;
        /// <summary>
        /// Unity keeps changes in memory until PlayerPrefs.Save or quit; here every SetInt,
        /// DeleteKey and DeleteAll rewrites the file at once.
        /// </summary>
        public static void SetInt(string key, int value) { All[key] = value; Save(); }
        public static void DeleteKey(string key) { All.Remove(key); Save(); }
        public static void DeleteAll() { All.Clear(); Save(); }
        static void Save() => File.WriteAllLines(file, All.Select(p => p.Key + "=" + p.Value));
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime;
    }

    public enum TouchPhase { Began, Moved, Ended }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    public static class Input
    {
        public static Touch[] touches = new Touch[0];
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];
    }

    public class Animator : Component
    {
        public readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public void SetTrigger(string trigger) => Console.WriteLine(name + " animation " + trigger);
        public void SetFloat(string parameter, float value) => floats[parameter] = value;
    }

    /// <summary>
    /// Unity's Rigidbody falls under gravity and collides; this one has no members and moves
    /// nothing.
    /// </summary>
    public class Rigidbody : Component { }
    /// <summary>
    /// These colliders raise no contacts; OnTriggerEnter comes only from the host's enter command.
    /// </summary>
    public class Collider : Component { }

    public class Camera : Component
    {
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();
    }

    public class AudioClip : Object { }

    public class AudioSource : Component
    {
        public void PlayOneShot(AudioClip clip) => Console.WriteLine("sound " + clip.name);
    }

    public static class Application
    {
        public static bool hasQuit;
        public static void OpenURL(string url) => Console.WriteLine("open " + url);
        public static void Quit() { Console.WriteLine("quit"); hasQuit = true; }
    }

    public class WaitForSeconds
    {
        public readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation
    {
        internal string scene;
        internal bool activating;
        /// <summary>
        /// Unity raises progress toward 0.9 while loading; here it reads 0.9 from the start, and
        /// Frame loads the scene one frame after it first sees allowSceneActivation set.
        /// </summary>
        public float progress = 0.9f;
        public bool isDone;
        public bool allowSceneActivation;
    }

    // The engine's loop, driven by the host: scenes are registered by name with the code that builds
    // them, and each Frame is 0.02 s.
    public static class Engine
    {
        internal const BindingFlags Methods = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        const double step = 0.02, slack = 1e-9;

        internal class Pending
        {
            public MonoBehaviour owner;
            public string method;
            public double due, repeat;
            public IEnumerator routine;
            public int frame;
        }

        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        public static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Pending> invokes = new List<Pending>(), routines = new List<Pending>();
        internal static readonly List<Object> destroys = new List<Object>();
        internal static string sceneToLoad;
        internal static AsyncOperation loading;
        internal static bool building;
        internal static double time, physicsTime;
        static int frame;

        public static void LoadScene(string name)
        {
            foreach (var g in objects) {
                g.destroyed = true;
                g.components.ForEach(c => c.destroyed = true);
            }
            objects.Clear();
            invokes.Clear();
            routines.Clear();
            sceneToLoad = null;
            loading = null;
            building = true;
            scenes[name]();
            building = false;
            Console.WriteLine("scene " + name);
            foreach (var g in objects.Where(g => g.transform.parent == null).ToList()) {
                Awake(g);
            }
        }

        // Calls Awake on the behaviours that are active for the first time, the children's too.
        internal static void Awake(GameObject g)
        {
            if (!g.activeInHierarchy) {
                return;
            }
            foreach (var b in g.GetComponents<MonoBehaviour>().Where(b => !b.awoken)) {
                b.awoken = true;
                Call(b, "Awake");
            }
            foreach (var child in g.transform.children.ToList()) {
                Awake(child.gameObject);
            }
        }

        // Calls a method by name, private ones too, and tells whether there is one. As in Unity, an
        // exception in a script is written out and the frame goes on.
        public static bool Call(object target, string method, params object[] args)
        {
            var m = target.GetType().GetMethod(method, Methods);
            try {
                m?.Invoke(target, args);
            }
            catch (TargetInvocationException e) {
                Console.WriteLine("exception in " + method + ": " + e.InnerException);
            }
            return m != null;
        }

        // Runs a coroutine up to its next yield; false once it has ended.
        internal static bool Step(Pending p)
        {
            p.frame = frame;
            if (!p.routine.MoveNext()) {
                return false;
            }
            p.due = p.routine.Current is WaitForSeconds wait ? time + wait.seconds : -1;
            return true;
        }

        static List<MonoBehaviour> Behaviours() =>
            objects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<MonoBehaviour>()).ToList();

        static void Each(string method)
        {
            foreach (var b in Behaviours().Where(b => b.started)) {
                if (b && b.gameObject.activeInHierarchy) {
                    Call(b, method);
                }
            }
        }

        public static void Frame()
        {
            frame++;
            var delta = step * Time.timeScale;
            Time.deltaTime = (float)delta;
            time += delta;
            for (List<MonoBehaviour> fresh; (fresh = Behaviours().Where(b => !b.started).ToList()).Count > 0;) {
                foreach (var b in fresh) {
                    b.started = true;
                    Call(b, "Start");
                }
            }
            for (physicsTime += delta; physicsTime >= step - slack; physicsTime -= step) {
                Each("FixedUpdate");
            }
            Each("Update");
            foreach (var p in invokes.ToList().Where(p => p.due <= time + slack)) {
                if (!invokes.Contains(p) || !p.owner) {
                    continue;
                }
                if (p.repeat > 0) {
                    p.due += p.repeat;
                }
                else {
                    invokes.Remove(p);
                }
                Call(p.owner, p.method);
            }
            foreach (var p in routines.ToList()) {
                if (routines.Contains(p) && (p.due < 0 ? p.frame < frame : p.due <= time + slack) && (!p.owner || !Step(p))) {
                    routines.Remove(p);
                }
            }
            Each("LateUpdate");
            foreach (var o in destroys) {
                o.destroyed = true;
                if (o is Component c) {
                    c.gameObject.components.Remove(c);
                }
                else {
                    objects.Remove((GameObject)o);
                }
            }
            destroys.Clear();
            if (loading != null && loading.allowSceneActivation) {
                if (loading.activating) {
                    loading.isDone = true;
                    LoadScene(loading.scene);
                }
                else {
                    loading.activating = true;
                }
            }
            if (sceneToLoad != null) {
                LoadScene(sceneToLoad);
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.sceneToLoad = sceneName;
        public static AsyncOperation LoadSceneAsync(string sceneName) => Engine.loading = new AsyncOperation { scene = sceneName };
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        float fill;
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
    }

    public class Text : Component
    {
        public string text;
    }
}
