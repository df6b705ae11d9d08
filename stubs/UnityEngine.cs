// Stand-in for the Unity engine, which is not rebuilt here: only the members that the scripts in
// src/ call, each doing its small job, and the player loop (Engine) that a host calls once a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>The host's side: scene objects, build list, frame loop, keys and what a frame drew.</summary>
    public static class Engine
    {
        public static List<GameObject> Objects = new List<GameObject>();
        public static string[] Scenes = new string[0];
        public static Action<int> Build;
        public static HashSet<KeyCode> Keys = new HashSet<KeyCode>();
        public static bool Quit;
        public static List<(Rect rect, Texture2D image)> Drawn = new List<(Rect, Texture2D)>();
        public static List<(Vector3 start, Vector3 end, Color color)> Lines = new List<(Vector3, Vector3, Color)>();
        internal static int pending = -1;
        internal static List<(MonoBehaviour owner, IEnumerator routine, float wait)> routines = new List<(MonoBehaviour, IEnumerator, float)>();
        internal static List<(Object target, float wait)> timers = new List<(Object, float)>();

        public static void Frame()
        {
            Begin();
            var behaviours = Live<MonoBehaviour>();
            if (Time.timeScale != 0)
            {
                // FixedUpdate runs once per frame here, and not at all while timeScale is 0; Unity
                // runs it on its own fixed step, zero or several times a frame.
                foreach (var b in behaviours) Call(b, "FixedUpdate");
                Physics.Step();
            }
            foreach (var b in behaviours) Call(b, "Update");
            foreach (var a in Live<NavMeshAgent>()) a.Step();
            var running = routines.ToArray();
            routines.Clear();
            foreach (var r in running)
                if (r.owner.gameObject) Resume(r.owner, r.routine, r.wait - Time.deltaTime);
            var timing = timers.Select(t => (t.target, wait: t.wait - Time.deltaTime)).ToList();
            timers = timing.Where(t => t.wait > 0).ToList();
            foreach (var t in timing.Where(t => t.wait <= 0)) Remove(t.target as GameObject);
            Drawn.Clear();
            Lines.Clear();
            // OnGUI runs once per frame here, where Unity may call it several times a frame, once
            // per GUI event; OnDrawGizmos runs here outside any editor.
            foreach (var b in behaviours) { Call(b, "OnGUI"); Call(b, "OnDrawGizmos"); }
            Keys.Clear();
            if (pending >= 0) Load(pending);
        }

        /// <summary>Drops every object not kept by DontDestroyOnLoad and builds the scene.</summary>
        public static void Load(int index)
        {
            pending = -1;
            foreach (var o in Objects.Where(o => !o.kept).ToArray()) Remove(o);
            Application.loadedLevel = index;
            Application.loadedLevelName = Scenes[index];
            Console.WriteLine("[scene] " + index + " " + Scenes[index]);
            Build(index);
            Begin();
        }

        /// <summary>An active behaviour gets Start once, before anything else reaches it.</summary>
        static void Begin()
        {
            foreach (var b in Live<MonoBehaviour>().Where(b => !b.started))
            {
                b.started = true;
                Call(b, "Start");
            }
        }

        /// <summary>The components of type T on active objects, as they are now.</summary>
        public static T[] Live<T>()
        {
            return Objects.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<T>()).ToArray();
        }

        public static void Remove(GameObject o)
        {
            if (o == null) return;
            o.destroyed = true;
            Objects.Remove(o);
        }

        internal static void Resume(MonoBehaviour owner, IEnumerator routine, float wait)
        {
            if (wait <= 0)
            {
                if (!routine.MoveNext()) return;
                wait = routine.Current is WaitForSeconds w ? w.seconds : 0;
            }
            routines.Add((owner, routine, wait));
        }

        internal static void Call(MonoBehaviour b, string method, params object[] args)
        {
            if (!b.gameObject || !b.gameObject.activeSelf || !b.started) return;
            var m = b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m != null) m.Invoke(b, args);
        }
    }

    public class Object
    {
        public string name;
        internal bool destroyed;

        public static implicit operator bool(Object o)
        {
            return o != null && !o.destroyed;
        }

        /// <summary>
        /// Only a GameObject target is ever removed here, since any other Object becomes null at
        /// the cast in Frame; Unity destroys components and assets too.
        /// </summary>
        public static void Destroy(Object obj, float t)
        {
            Engine.timers.Add((obj, t));
        }

        /// <summary>
        /// Takes a GameObject only: a Component fails the cast, where Unity keeps the component's
        /// object.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            ((GameObject)target).kept = true;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public bool activeSelf = true;
        internal bool kept;
        public List<Component> components = new List<Component>();
        public Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.Objects.Add(this);
        }

        public GameObject gameObject { get { return this; } }

        /// <summary>
        /// Sets the flag only, without the OnEnable or OnDisable calls that Unity makes.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this, name = name };
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() where T : Component
        {
            return components.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// An undefined tag gives an empty array here, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.Objects.Where(o => o.activeSelf && o.tag == tag).ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public void StartCoroutine(IEnumerator routine)
        {
            Engine.Resume(this, routine, 0);
        }

        public void StartCoroutine(string methodName)
        {
            var m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            StartCoroutine((IEnumerator)m.Invoke(this, null));
        }

        public static void print(object message)
        {
            Console.WriteLine("[log] " + message);
        }
    }

    public class WaitForSeconds
    {
        public float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public static class Time
    {
        public static float timeScale = 1;
        /// <summary>
        /// A fixed 0.02 s per frame, scaled, where Unity measures the real time of each frame.
        /// </summary>
        public static float deltaTime { get { return 0.02f * timeScale; } }
    }

    public static class Application
    {
        public static int loadedLevel;
        public static string loadedLevelName;

        public static void LoadLevel(int index)
        {
            if (index >= 0 && index < Engine.Scenes.Length) Engine.pending = index;
            else Console.WriteLine("[log] no scene " + index + " in the build list");
        }

        public static void LoadLevel(string name)
        {
            LoadLevel(Array.IndexOf(Engine.Scenes, name));
        }

        public static void Quit()
        {
            Console.WriteLine("[app] quit");
            Engine.Quit = true;
        }

        public static void OpenURL(string url)
        {
            Console.WriteLine("[url] " + url);
        }
    }

    public enum ScreenOrientation { LandscapeLeft = 3 }

    public static class Screen
    {
        public static int width = 1920;
        public static int height = 1080;
        public static ScreenOrientation orientation;
    }

    public enum AndroidActivityIndicatorStyle { Large }

    public static class Handheld
    {
        static AndroidActivityIndicatorStyle style;

        public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle value)
        {
            style = value;
        }

        public static void StartActivityIndicator()
        {
            Console.WriteLine("[device] activity indicator started (" + style + ")");
        }
    }

    public enum KeyCode { Escape, UpArrow, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6 }

    public static class Input
    {
        public static bool GetKey(KeyCode key)
        {
            return Engine.Keys.Contains(key);
        }

        /// <summary>
        /// The same as GetKey here: a key is down only in the one frame after the host's key
        /// command, so holding and pressing cannot be told apart, unlike Unity.
        /// </summary>
        public static bool GetKeyDown(KeyCode key)
        {
            return Engine.Keys.Contains(key);
        }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Kept in memory for the process only, where Unity saves prefs on disk across runs.
        /// </summary>
        public static Dictionary<string, int> saved = new Dictionary<string, int>();

        public static int GetInt(string key)
        {
            int value;
            return saved.TryGetValue(key, out value) ? value : 0;
        }

        public static void SetInt(string key, int value)
        {
            saved[key] = value;
        }
    }

    public static class AudioListener
    {
        public static float volume = 1;
        public static bool pause;
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public float volume = 1;
        public float minDistance = 1;

        public void Play()
        {
            PlayOneShot(clip);
        }

        public void PlayOneShot(AudioClip clip)
        {
            PlayClipAtPoint(clip, transform.position, volume);
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            // Prints the clip's name and whether it would be muted; nothing plays and the position
            // is ignored, unlike Unity, which plays the clip at that point.
            bool muted = AudioListener.pause || AudioListener.volume == 0 || volume == 0;
            Console.WriteLine("[audio] " + clip.name + (muted ? " (muted)" : ""));
        }
    }

    public struct Vector2
    {
        public float x, y;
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

        public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
        public static Vector3 up { get { return new Vector3(0, 1, 0); } }
        public Vector3 normalized { get { float m = Distance(this, new Vector3()); return m > 0 ? this * (1 / m) : this; } }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator -(Vector3 a) { return a * -1; }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

        public static float Dot(Vector3 a, Vector3 b)
        {
            return a.x * b.x + a.y * b.y + a.z * b.z;
        }

        public static float Distance(Vector3 a, Vector3 b)
        {
            return (float)Math.Sqrt(Dot(a - b, a - b));
        }

        internal static Vector3 Cross(Vector3 a, Vector3 b)
        {
            return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color clear { get { return new Color(0, 0, 0, 0); } }
        public static Color black { get { return new Color(0, 0, 0, 1); } }
        public static Color red { get { return new Color(1, 0, 0, 1); } }

        public static Color Lerp(Color a, Color b, float t)
        {
            t = Math.Clamp(t, 0, 1);
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public static class Mathf
    {
        public static float Floor(float f)
        {
            return (float)Math.Floor(f);
        }
    }

    /// <summary>Position and three axes; local directions map onto them.</summary>
    public class Transform : Component
    {
        public Vector3 position;
        public Vector3 right = new Vector3(1, 0, 0), up = Vector3.up, forward = Vector3.forward;

        public Vector3 TransformDirection(float x, float y, float z)
        {
            return right * x + up * y + forward * z;
        }

        public void Translate(Vector3 translation)
        {
            position = position + TransformDirection(translation.x, translation.y, translation.z);
        }

        public void RotateAroundLocal(Vector3 axis, float angle)
        {
            var w = TransformDirection(axis.x, axis.y, axis.z).normalized;
            Func<Vector3, Vector3> turn = v => v * (float)Math.Cos(angle) + Vector3.Cross(w, v) * (float)Math.Sin(angle) + w * (Vector3.Dot(w, v) * (1 - (float)Math.Cos(angle)));
            right = turn(right);
            up = turn(up);
            forward = turn(forward);
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool freezeRotation;
        internal List<Collider> touching = new List<Collider>();
    }

    public class CharacterController : Component
    {
    }

    public class Collider : Component
    {
        public float radius = 0.5f;
        public bool isTrigger;
    }

    public class Collision
    {
        public GameObject gameObject;
    }

    public struct RaycastHit
    {
        public Collider collider;
    }

    public static class Physics
    {
        /// <summary>Moves each body by its velocity, then sends enter and exit messages for its contacts.</summary>
        internal static void Step()
        {
            var colliders = Engine.Live<Collider>();
            foreach (var body in colliders.Select(c => c.GetComponent<Rigidbody>()).Where(r => r != null))
            {
                body.transform.position = body.transform.position + body.velocity * Time.deltaTime;
                var own = body.GetComponent<Collider>();
                foreach (var other in colliders.Where(c => c != own))
                {
                    bool touches = Vector3.Distance(own.transform.position, other.transform.position) < own.radius + other.radius;
                    if (touches == body.touching.Contains(other)) continue;
                    string message = other.isTrigger ? "OnTriggerEnter" : touches ? "OnCollisionEnter" : "OnCollisionExit";
                    if (touches) body.touching.Add(other); else body.touching.Remove(other);
                    if (!touches && other.isTrigger) continue;
                    object arg = other.isTrigger ? (object)other : new Collision { gameObject = other.gameObject };
                    // Only behaviours on the moving body get the message; Unity sends it to the
                    // other object too.
                    foreach (var b in body.gameObject.components.OfType<MonoBehaviour>().ToArray()) Engine.Call(b, message, arg);
                }
                body.touching.RemoveAll(c => !c.gameObject || !c.gameObject.activeSelf);
            }
        }

        /// <summary>The nearest collider that the ray enters within the distance.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance)
        {
            hitInfo = new RaycastHit();
            var d = direction.normalized;
            foreach (var c in Engine.Live<Collider>())
            {
                var to = c.transform.position - origin;
                float square = c.radius * c.radius, along = Vector3.Dot(to, d), miss = Vector3.Dot(to, to) - along * along;
                if (Vector3.Dot(to, to) < square || miss > square) continue;
                float enter = along - (float)Math.Sqrt(square - miss);
                if (enter >= 0 && enter <= distance)
                {
                    distance = enter;
                    hitInfo.collider = c;
                }
            }
            return hitInfo.collider != null;
        }
    }

    public class Material
    {
        public Color color;
    }

    public class Renderer : Component
    {
        public Material material = new Material();
    }

    public class AnimationState
    {
        public float speed = 1;
    }

    /// <summary>Keeps the clip last played by name, and a state with a speed for each clip.</summary>
    public class Animation : Component
    {
        public string playing;
        public Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

        public AnimationState this[string name]
        {
            get
            {
                if (!states.ContainsKey(name)) states[name] = new AnimationState();
                return states[name];
            }
        }

        public void CrossFade(string animation)
        {
            playing = animation;
        }

        public void Play(string animation)
        {
            playing = animation;
        }

        public void Stop(string name)
        {
            if (playing == name) playing = null;
        }

        public bool IsPlaying(string name)
        {
            return playing == name;
        }
    }

    public class AnimationClip : Object
    {
        public float length;
    }

    public class Texture2D : Object
    {
        public int width, height;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    /// <summary>A pinhole camera with a 60° vertical field of view over the screen.</summary>
    public class Camera : Component
    {
        /// <summary>
        /// The first active camera, whatever its tag; Unity's Camera.main needs the MainCamera tag.
        /// </summary>
        public static Camera main { get { return Engine.Live<Camera>().FirstOrDefault(); } }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var d = position - transform.position;
            float depth = Vector3.Dot(d, transform.forward), focal = Screen.height / 2f / (float)Math.Tan(Math.PI / 6);
            return new Vector3(Screen.width / 2f + Vector3.Dot(d, transform.right) * focal / depth, Screen.height / 2f + Vector3.Dot(d, transform.up) * focal / depth, depth);
        }
    }

    public static class GUI
    {
        public static void DrawTexture(Rect position, Texture2D image)
        {
            Engine.Drawn.Add((position, image));
        }
    }

    public static class Debug
    {
        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
            Engine.Lines.Add((start, end, color));
        }
    }

    /// <summary>Moves its object straight toward the destination at its speed each frame; no mesh.</summary>
    public class NavMeshAgent : Component
    {
        public float speed = 3.5f;
        public Vector3 destination;
        bool hasPath;

        public void SetDestination(Vector3 target)
        {
            destination = target;
            hasPath = true;
        }

        internal void Step()
        {
            float left = Vector3.Distance(destination, transform.position), step = speed * Time.deltaTime;
            // Moves at full speed from the first frame, with no acceleration or turning, unlike
            // Unity's agent.
            if (hasPath && left > 0) transform.position = transform.position + (destination - transform.position) * (Math.Min(step, left) / left);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }
}
