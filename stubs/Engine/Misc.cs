// Stand-in for Unity's services and plain components: Debug, PlayerPrefs, Resources, Application,
// Screen, Time, Input, Camera, sprites, Animator, audio, particles and the 2D/3D physics types
// (physics is not simulated: contacts reach scripts through the host's typed commands).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>Every logged line, in order; the Reporter stand-in reads it.</summary>
        public static readonly List<string> lines = new List<string>();
        static readonly bool echo = Environment.GetEnvironmentVariable("UNITY_LOG") == "1";

        public static void Log(object message) => Add(message?.ToString(), false);
        public static void LogError(object message) => Add("ERROR " + message, true);

        static void Add(string line, bool error)
        {
            lock (lines)
            {
                lines.Add(line);
                if (lines.Count > 2000) lines.RemoveRange(0, 1000);
            }
            if (echo || error) Console.Error.WriteLine(line);
        }
    }

    /// <summary>Saved values, kept as JSON in a file under Application.persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, int> Load()
            => File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, int>>(File.ReadAllText(FilePath)) : new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue = 0) => Load().TryGetValue(key, out int v) ? v : defaultValue;

        public static void SetInt(string key, int value)
        {
            var all = Load();
            all[key] = value;
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(all));
        }

        public static void DeleteAll()
        {
            if (File.Exists(FilePath)) File.Delete(FilePath);
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class Texture : Object { }
    public class Texture2D : Texture
    {
        /// <summary>True for the bytes of a PNG or JPEG picture.</summary>
        internal static bool IsImage(byte[] b) => b != null && b.Length > 3 && ((b[0] == 0x89 && b[1] == (byte)'P' && b[2] == (byte)'N' && b[3] == (byte)'G') || (b[0] == 0xFF && b[1] == 0xD8));
    }

    /// <summary>Loads what ships in Resources/: .txt as TextAsset, .prefab as a GameObject template, images as Texture.</summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        public static string root = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path)
        {
            if (cache.TryGetValue(path, out var hit) && hit) return hit;
            string file = Directory.Exists(Path.GetDirectoryName(Path.Combine(root, path)))
                ? Directory.GetFiles(Path.GetDirectoryName(Path.Combine(root, path)), Path.GetFileName(path) + ".*").FirstOrDefault()
                : null;
            if (file == null) return null;
            string name = Path.GetFileNameWithoutExtension(file);
            Object asset = Path.GetExtension(file) switch
            {
                ".txt" or ".json" => new TextAsset { name = name, text = File.ReadAllText(file) },
                ".prefab" => Prefab.Parse(File.ReadAllText(file), true),
                _ => new Texture2D { name = name },
            };
            return cache[path] = asset;
        }

        public static T Load<T>(string path) where T : Object => Load(path) as T;
    }

    public enum RuntimePlatform { WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }

    public static class Application
    {
        public static string version => "1.0";
        public static string identifier => "com.example.pinball";
        public static int targetFrameRate = -1;
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static string dataPath => AppContext.BaseDirectory;
        public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");

        /// <summary>A folder this machine can write: UNITY_PERSISTENT_DATA, else one under the user's data folder.</summary>
        public static string persistentDataPath
            => Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA")
               ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "pinball");

        /// <summary>The last address the game asked the device to open.</summary>
        public static string lastOpenedURL;

        public static void OpenURL(string url)
        {
            lastOpenedURL = url;
            Debug.Log("OpenURL " + url);
        }

        public static void Quit() => PlayerLoop.Quit();
    }

    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    public static class Screen
    {
        public static int sleepTimeout = SleepTimeout.SystemSetting;
        public static int width => 720;
        public static int height => 1280;
    }

    public static class SystemInfo
    {
        public static string deviceModel => "Stand-in device";
        public static string operatingSystem => Environment.OSVersion.ToString();
    }

    /// <summary>Frame time: every frame is one fixed step, scaled by timeScale for scaled time.</summary>
    public static class Time
    {
        public const float step = 0.02f;
        public static float timeScale = 1f;
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static int frameCount { get; private set; }
        public static float deltaTime => step * timeScale;
        public static float unscaledDeltaTime => step;
        public static float fixedDeltaTime => step;

        internal static void Advance()
        {
            time += deltaTime;
            unscaledTime += step;
            frameCount++;
        }

        internal static void Reset()
        {
            timeScale = 1f;
            time = unscaledTime = 0;
            frameCount = 0;
        }
    }

    /// <summary>Keys and the pointer for the current frame, as the host's typed commands set them.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static bool held, pressedNow, releasedNow;
        public static Vector3 mousePosition;

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonDown(int button) => button == 0 && pressedNow;
        public static bool GetMouseButtonUp(int button) => button == 0 && releasedNow;

        /// <summary>The key counts as pressed during the next frame.</summary>
        public static void SimulateKey(KeyCode key) => down.Add(key);

        /// <summary>Presses or releases the pointer at a screen position for the next frame.</summary>
        public static void SimulateMouse(bool pressed, Vector3 screenPosition)
        {
            mousePosition = screenPosition;
            if (pressed && !held) pressedNow = true;
            if (!pressed && held) releasedNow = true;
            held = pressed;
        }

        internal static void EndFrame()
        {
            down.Clear();
            pressedNow = releasedNow = false;
        }

        internal static void Clear()
        {
            EndFrame();
            held = false;
        }
    }

    /// <summary>An orthographic camera over a 720 x 1280 screen.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 8f;
        float aspect => (float)Screen.width / Screen.height;

        public static Camera main
            => PlayerLoop.AllLive().SelectMany(r => r.GetComponentsInChildren<Camera>())
                          .FirstOrDefault(c => c.CompareTag("MainCamera"));

        public static Camera[] allCameras
            => PlayerLoop.AllLive().SelectMany(r => r.GetComponentsInChildren<Camera>()).ToArray();

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / (2 * orthographicSize * aspect) + 0.5f, (p.y - c.y) / (2 * orthographicSize) + 0.5f, p.z - c.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (v.x - 0.5f) * 2 * orthographicSize * aspect, c.y + (v.y - 0.5f) * 2 * orthographicSize, c.z + v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(new Vector3(s.x / Screen.width, s.y / Screen.height, s.z));
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 v = WorldToViewportPoint(p);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }
        public Ray ScreenPointToRay(Vector3 s) => new Ray(ScreenToWorldPoint(s), new Vector3(0, 0, 1));
    }

    public class Sprite : Object { }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        public string sortingLayerName = "Default";
        public int sortingLayerID { get => sortingLayerName == "Default" ? 0 : 1; set => sortingLayerName = value == 0 ? "Default" : sortingLayerName; }
    }

    public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }

    /// <summary>
    /// Plays named states. clips lists "State:seconds:EventMethod" entries separated by ';'; when a
    /// state has run its length, its event method is called on the object by name.
    /// </summary>
    public class Animator : MonoBehaviour
    {
        public string clips = "";
        public AnimatorUpdateMode updateMode;
        public string currentState;
        float elapsed, length;
        string eventName;

        public void Play(string stateName, int layer = -1, float normalizedTime = 0f)
        {
            var clip = clips.Split(';').Select(c => c.Split(':')).FirstOrDefault(c => c[0] == stateName);
            currentState = stateName;
            elapsed = 0;
            length = clip != null && clip.Length > 1 ? float.Parse(clip[1], System.Globalization.CultureInfo.InvariantCulture) : 0;
            eventName = clip != null && clip.Length > 2 ? clip[2] : null;
        }

        void Update()
        {
            if (eventName == null) return;
            elapsed += updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;
            if (elapsed < length) return;
            string e = eventName;
            eventName = null;
            SendMessage(e);
        }
    }

    public class AudioClip : Object
    {
        public float length = 0.5f;
    }

    /// <summary>Plays a clip for its length (a looping one until stopped).</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        float playingUntil = -1;

        public bool isPlaying => playingUntil >= 0 && (loop || Time.unscaledTime < playingUntil);
        public void Play() => playingUntil = Time.unscaledTime + (clip != null ? clip.length : 0);
        public void Stop() => playingUntil = -1;
    }

    public class ParticleSystem : Behaviour
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public enum ForceMode2D { Force, Impulse }

    /// <summary>A body that keeps its velocity and takes forces; nothing moves it by itself.</summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public bool isKinematic;

        /// <summary>Mass 1: an impulse adds the force, a force adds it over one fixed step.</summary>
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
            => velocity += mode == ForceMode2D.Impulse ? force : force * Time.fixedDeltaTime;
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public PhysicMaterial material;
    }
    public class BoxCollider : Collider { public Vector3 size = Vector3.one; }
    public class SphereCollider : Collider { }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }
    public class CircleCollider2D : Collider2D { public float radius = 0.5f; }
    public class BoxCollider2D : Collider2D { public Vector2 size = Vector2.one; }

    public struct ContactPoint2D
    {
        public Vector2 point;
    }

    /// <summary>A contact, made by the host when the ball strikes a piece.</summary>
    public class Collision2D
    {
        public Collision2D(GameObject other, Vector2 point)
        {
            gameObject = other;
            contacts = new[] { new ContactPoint2D { point = point } };
        }

        public GameObject gameObject { get; }
        public ContactPoint2D[] contacts { get; }
    }

    public class PhysicMaterial : Object { }

    /// <summary>
    /// Bodies are not moved by the stand-in. It only reports the overlaps of triggers that scripts
    /// move (objects with a kinematic Rigidbody2D, and 3D box triggers) as OnTrigger messages; the
    /// ball's contacts come from the host's commands.
    /// </summary>
    static class TriggerPass
    {
        static readonly HashSet<(Component, Component)> touching = new HashSet<(Component, Component)>();

        internal static void Step(IEnumerable<GameObject> roots)
        {
            var all = roots.SelectMany(r => r.GetComponentsInChildren<Component>()).Where(Enabled).ToList();
            var movers = all.Where(c => c is Collider2D t && t.isTrigger && t.GetComponent<Rigidbody2D>() is Rigidbody2D rb && rb.isKinematic).ToList();
            var zones = all.Where(c => c is BoxCollider b && b.isTrigger).ToList();
            var now = new HashSet<(Component, Component)>();
            foreach (var a in movers)
                foreach (var b in all.Where(b => b is Collider2D && b.gameObject != a.gameObject && !(b.GetComponent<Rigidbody2D>() is Rigidbody2D rb && !rb.isKinematic)))
                    if (Overlap(a, b)) now.Add((a, b));
            foreach (var a in zones)
                foreach (var b in all.Where(b => b is BoxCollider && b != a))
                    if (Overlap(a, b)) now.Add((a, b));
            // Exits before Enters, as Unity reports them: a piece that leaves one cell for another ends on the new one.
            foreach (var p in touching.Except(now).ToList()) Tell(p, "Exit");
            foreach (var p in now.Except(touching).ToList()) Tell(p, "Enter");
            touching.Clear();
            touching.UnionWith(now);
        }

        static bool Enabled(Component c)
            => (c is Collider2D c2 && c2.enabled || c is Collider c3 && c3.enabled) && c.gameObject.activeInHierarchy;

        static Vector2 Size(Component c) => c switch
        {
            BoxCollider2D b => b.size,
            CircleCollider2D r => new Vector2(2 * r.radius, 2 * r.radius),
            BoxCollider b => b.size,
            _ => Vector2.zero,
        };

        static bool Overlap(Component a, Component b)
        {
            Vector3 d = a.transform.position - b.transform.position;
            Vector2 s = (Size(a) + Size(b)) / 2;
            return Math.Abs(d.x) < s.x && Math.Abs(d.y) < s.y;
        }

        static void Tell((Component a, Component b) p, string phase)
        {
            string suffix = p.a is Collider2D ? "2D" : "";
            if (p.b && p.a && p.a.gameObject.activeInHierarchy) p.a.SendMessage("OnTrigger" + phase + suffix, p.b);
            if (p.a && p.b && p.b.gameObject.activeInHierarchy) p.b.SendMessage("OnTrigger" + phase + suffix, p.a);
        }
    }

    public static class Physics
    {
        /// <summary>Nothing is simulated, so a ray meets no collider.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
        {
            hit = default;
            return false;
        }
    }
}
