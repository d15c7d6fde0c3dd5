// A plain stand-in for the Unity engine, not Unity itself: it holds only the members that the
// scripts in src/ and the start in example/ call, and does what the scripts rely on, so that they
// run as a console program. Objects are kept in one list in creation order; Engine.Frame runs one
// frame: the pending scene load, Start once, the host's input, Update, coroutines, then OnGUI.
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
        public virtual string name { get; set; }

        public static GameObject Instantiate(GameObject original)
        {
            return original.Clone(null);
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject clone = original.Clone(null);
            clone.transform.position = position;
            return clone;
        }

        // A texture holds no engine memory here, so only a scene object and what lies under it go.
        public static void Destroy(Object obj)
        {
            foreach (GameObject go in GameObject.all.ToArray())
            {
                if (go.IsUnder(obj as GameObject))
                {
                    go.destroyed = true;
                    GameObject.all.Remove(go);
                }
            }
        }

        public static void DontDestroyOnLoad(GameObject obj)
        {
            obj.kept = true;
        }

        internal Object Copy()
        {
            return (Object)MemberwiseClone();
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        readonly List<Component> components = new List<Component>();
        internal bool kept;
        internal bool destroyed;

        public GameObject(string name)
        {
            this.name = name;
            transform = new RectTransform { gameObject = this };
            all.Add(this);
        }

        public Transform transform { get; }
        bool activeSelf = true;
        internal bool activeInHierarchy => !destroyed && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T GetComponent<T>() where T : Component
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        internal IEnumerable<Component> Components => components;

        internal bool IsUnder(GameObject ancestor)
        {
            return this == ancestor || (transform.parent != null && transform.parent.gameObject.IsUnder(ancestor));
        }

        // A copy with copies of every component (fields as set) and of every child; a copied root
        // is named NAME(Clone) and stands where the original stands.
        internal GameObject Clone(Transform parent)
        {
            GameObject clone = new GameObject(parent == null ? name + "(Clone)" : name);
            clone.activeSelf = activeSelf;
            ((RectTransform)clone.transform).sizeDelta = ((RectTransform)transform).sizeDelta;
            if (parent == null)
            {
                clone.transform.position = transform.position;
            }
            else
            {
                clone.transform.SetParent(parent);
                clone.transform.localPosition = transform.localPosition;
            }
            foreach (Component component in components)
            {
                Component copy = (Component)component.Copy();
                copy.gameObject = clone;
                if (copy is MonoBehaviour behaviour)
                {
                    behaviour.started = false;
                }
                clone.components.Add(copy);
            }
            foreach (GameObject child in all.Where(go => go.transform.parent == transform).ToList())
            {
                child.Clone(clone.transform);
            }
            return clone;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Transform parent { get; private set; }

        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        // The object keeps its place on screen, as Unity's SetParent does by default.
        public void SetParent(Transform newParent)
        {
            Vector3 world = position;
            parent = newParent;
            position = world;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public void StartCoroutine(string methodName)
        {
            Engine.Run(this, methodName, (IEnumerator)GetType().GetMethod(methodName, Engine.Flags).Invoke(this, null));
        }

        public void StartCoroutine(IEnumerator routine)
        {
            Engine.Run(this, null, routine);
        }

        // Every coroutine of this behaviour started under the name stops at its next yield; one
        // started again afterwards runs on.
        public void StopCoroutine(string methodName)
        {
            foreach (Engine.Routine routine in Engine.routines.Where(r => r.owner == this && r.name == methodName))
            {
                routine.stopped = true;
            }
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 operator *(Vector2 v, float f) => new Vector2(v.x * f, v.y * f);
        public static Vector2 operator /(Vector2 v, float f) => new Vector2(v.x / f, v.y / f);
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

        public Color(float r, float g, float b, float a = 1f)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white => new Color(1f, 1f, 1f, 1f);

        public static Color Lerp(Color from, Color to, float t)
        {
            t = Math.Clamp(t, 0f, 1f);
            return new Color(from.r + (to.r - from.r) * t, from.g + (to.g - from.g) * t, from.b + (to.b - from.b) * t, from.a + (to.a - from.a) * t);
        }
    }

    // The scripts draw only over the whole screen, so no corner is kept.
    public struct Rect
    {
        public static Rect MinMaxRect(float xmin, float ymin, float xmax, float ymax)
        {
            return new Rect();
        }
    }

    public enum TextureFormat { ARGB32, RGB24 }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
        readonly int width;
        internal readonly Color[] pixels;

        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            pixels = new Color[width * height];
        }

        public void SetPixel(int x, int y, Color color)
        {
            pixels[y * width + x] = color;
        }

        // Pixels are read straight from the array: there is no graphics card to upload them to.
        public void Apply()
        {
        }
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        float level = 1f;
        public AudioClip clip;
        public bool isPlaying { get; private set; }
        // The one-shot clips played, in order, for the host to read.
        public readonly List<AudioClip> played = new List<AudioClip>();

        public float volume
        {
            get { return level; }
            set { level = Math.Clamp(value, 0f, 1f); }
        }

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip shot) => played.Add(shot);
    }

    public class Camera : Behaviour
    {
        public static Camera main { get; } = new Camera();

        // The camera looks straight at the canvas, whose origin is the middle of the screen.
        public Vector3 ScreenToWorldPoint(Vector3 point)
        {
            return new Vector3(point.x - Screen.width / 2f, point.y - Screen.height / 2f, 0f);
        }
    }

    public static class Screen
    {
        public static int width => 1920;
        public static int height => 1080;
    }

    public static class Input
    {
        // Set by the host where the pointer is, in screen pixels.
        public static Vector3 mousePosition;
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        public static int Range(int min, int max) => random.Next(min, max);
    }

    public static class GUI
    {
        public static Color color = Color.white;

        // A white texture tinted by GUI.color over the screen: the frame's overlay thickens by its
        // alpha.
        public static void DrawTexture(Rect position, Texture image)
        {
            float alpha = color.a * ((Texture2D)image).pixels[0].a;
            Engine.overlay = 1f - (1f - Engine.overlay) * (1f - alpha);
        }
    }

    public static class Application
    {
        public static void LoadLevel(string name) => SceneManagement.SceneManager.LoadScene(name);
        public static void Quit() => Engine.quit = true;
    }

    public static class PlayerPrefs
    {
        // A plain text file in the working directory, one key=value a line.
        const string FileName = "PlayerPrefs.txt";
        static Dictionary<string, int> values;

        static Dictionary<string, int> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, int>();
                    if (File.Exists(FileName))
                    {
                        foreach (string[] pair in File.ReadAllLines(FileName).Select(line => line.Split('=')))
                        {
                            values[pair[0]] = int.Parse(pair[1]);
                        }
                    }
                }
                return values;
            }
        }

        public static int GetInt(string key) => Values.TryGetValue(key, out int value) ? value : 0;
        public static void SetInt(string key, int value) => Values[key] = value;
        public static void Save() => File.WriteAllLines(FileName, Values.Select(pair => pair.Key + "=" + pair.Value));
    }

    // The host's side of the engine: it runs the frames and reads what the screen shows.
    public static class Engine
    {
        internal const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        internal static readonly List<Routine> routines = new List<Routine>();
        static double time;
        static int frame;

        public static string scene { get; internal set; }
        public static bool quit { get; internal set; }
        // The alpha of what OnGUI drew over the screen in the last frame.
        public static float overlay { get; internal set; }
        public static IEnumerable<GameObject> objects => GameObject.all.Where(go => go.activeInHierarchy);

        internal class Routine
        {
            public MonoBehaviour owner;
            public string name;
            public IEnumerator body;
            public int frame;
            public double time;
            public bool stopped;
        }

        internal static void Run(MonoBehaviour owner, string name, IEnumerator body)
        {
            Routine routine = new Routine { owner = owner, name = name, body = body };
            routines.Add(routine);
            Step(routine);
        }

        static void Step(Routine routine)
        {
            if (!routine.body.MoveNext() || routine.stopped)
            {
                routines.Remove(routine);
                return;
            }
            routine.frame = frame + 1;
            routine.time = routine.body.Current is WaitForSeconds wait ? time + wait.seconds : 0;
        }

        public static void Frame(float deltaTime, Action input)
        {
            SceneManagement.SceneManager.LoadPending();
            frame++;
            time += deltaTime;
            Time.deltaTime = deltaTime;
            foreach (MonoBehaviour behaviour in Running().Where(b => !b.started))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            input?.Invoke();
            foreach (MonoBehaviour behaviour in Running().Where(b => b.started))
            {
                Call(behaviour, "Update");
            }
            foreach (Routine routine in routines.ToList())
            {
                if (routine.stopped || !routine.owner.gameObject.activeInHierarchy)
                {
                    routines.Remove(routine);
                }
                else if (routine.frame <= frame && routine.time <= time + 1e-6)
                {
                    Step(routine);
                }
            }
            overlay = 0f;
            foreach (MonoBehaviour behaviour in Running().Where(b => b.started))
            {
                Call(behaviour, "OnGUI");
            }
        }

        static List<MonoBehaviour> Running()
        {
            return objects.SelectMany(go => go.Components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList();
        }

        // Called only while the behaviour's object is still active: an earlier call may have hidden
        // or destroyed it.
        static void Call(MonoBehaviour behaviour, string method)
        {
            if (behaviour.gameObject.activeInHierarchy)
            {
                behaviour.GetType().GetMethod(method, Flags, Type.EmptyTypes)?.Invoke(behaviour, null);
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static string pending;

        // The host registers the code that builds a scene's objects under the scene's name.
        public static void AddScene(string name, Action build) => builders[name] = build;

        // The load is done at the start of the next frame.
        public static void LoadScene(string name) => pending = name;

        // Every object goes but those kept with DontDestroyOnLoad and what lies under them.
        internal static void LoadPending()
        {
            if (pending == null)
            {
                return;
            }
            foreach (GameObject go in GameObject.all.Where(go => !GameObject.all.Any(root => root.kept && go.IsUnder(root))).ToList())
            {
                Object.Destroy(go);
            }
            Engine.scene = pending;
            pending = null;
            builders[Engine.scene]();
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        public RectTransform rectTransform => (RectTransform)transform;
    }

    public class Text : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
    }
}
