// Stand-in for the Unity engine (not Unity's code): assets, Resources, PlayerPrefs, Debug, WWW, Application,
// audio, animation, 2D physics, camera, screen and input, plain.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity engine classes so the game code can run as a plain .NET program. Resources
    /// reads text assets from a data folder and builds prefabs through the builders in
    /// Engine.prefabBuilders. PlayerPrefs keeps its values in a tab-separated file under
    /// persistentDataPath, WWW sends its requests with HttpClient, and Rigidbody2D moves bodies by
    /// velocity alone. Many other members return fixed values or do nothing.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class PropertyAttribute : Attribute { }
    public sealed class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
    public sealed class TooltipAttribute : PropertyAttribute { public TooltipAttribute(string tooltip) { } }
    public sealed class SpaceAttribute : PropertyAttribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
    public sealed class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
    public sealed class TextAreaAttribute : PropertyAttribute { public TextAreaAttribute() { } public TextAreaAttribute(int min, int max) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute { public RequireComponent(Type type) { } public RequireComponent(Type a, Type b) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menu) { } public AddComponentMenu(string menu, int order) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }

    public class ScriptableObject : Object { }
    public class Sprite : Object
    {
        public Texture2D texture { get; set; }
        /// <summary>
        /// This is always a 100 by 100 rect at the origin, whatever rect Create was given; Unity
        /// returns the sprite's own rect.
        /// </summary>
        public Rect rect { get { return new Rect(0, 0, 100, 100); } }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, name = texture == null ? "" : texture.name }; }
    }
    public class Texture : Object
    {
        public virtual int width { get; set; } = 100;
        public virtual int height { get; set; } = 100;
    }
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D() { }
        /// <summary>
        /// Returns true for any non-null bytes and leaves the size unchanged; Unity returns false
        /// for data that is not a valid image and resizes the texture to fit the image.
        /// </summary>
        public bool LoadImage(byte[] data) { return data != null; }
        public void Apply() { }
    }
    public class RenderTexture : Texture { }
    public class Shader : Object { public static Shader Find(string name) { return new Shader { name = name }; } }
    public class Material : Object
    {
        public Material() { }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source?.shader; color = source == null ? Color.white : source.color; }
        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
        public int renderQueue { get; set; } = 3000;
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        public void SetFloat(string n, float v) { props[n] = v; }
        public float GetFloat(string n) { object v; return props.TryGetValue(n, out v) ? (float)v : 0f; }
        public void SetColor(string n, Color v) { props[n] = v; }
        public void SetTexture(string n, Texture v) { props[n] = v; }
    }
    public class Font : Object { }
    public class AudioClip : Object
    {
        public float length { get; set; } = 1f;
    }
    public class TextAsset : Object
    {
        readonly string content;
        public TextAsset() : this("") { }
        public TextAsset(string text) { content = text; }
        public string text { get { return content; } }
        public byte[] bytes { get { return Encoding.UTF8.GetBytes(content); } }
        public override string ToString() { return content; }
    }
    public class RuntimeAnimatorController : Object { }

    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        /// <summary>The folder of the data files that the game ships (src/Assets/Resources).</summary>
        public static string dataFolder = FindDataFolder();

        static string FindDataFolder()
        {
            for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
            {
                string p = Path.Combine(d.FullName, "src", "Assets", "Resources");
                if (Directory.Exists(p)) return p;
            }
            return Path.Combine(AppContext.BaseDirectory, "Resources");
        }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path) { return Load(path, typeof(Object)); }
        /// <summary>
        /// Unity gives null for a path with no asset. Here any GameObject, Object or Component
        /// request yields a placeholder prefab, and any other type yields a new instance, so only a
        /// text asset can come back null.
        /// </summary>
        public static Object Load(string path, Type type)
        {
            // Unity's Resources paths are case-insensitive: a path in any case names the asset loaded, or the prefab registered, under it
            string key = type.FullName + ":" + path;
            Object o;
            if (cache.TryGetValue(key, out o) && o) return o;
            path = Engine.prefabBuilders.Keys.FirstOrDefault(k => string.Equals(k, path, StringComparison.OrdinalIgnoreCase)) ?? path;
            string last = path.Substring(path.LastIndexOf('/') + 1);
            if (type == typeof(TextAsset))
            {
                string dir = Path.Combine(dataFolder, Path.GetDirectoryName(path) ?? "");
                string file = Directory.Exists(dir) ? Directory.GetFiles(dir, last + ".*").FirstOrDefault(f => !f.EndsWith(".meta")) : null;
                if (file == null) return null;
                o = new TextAsset(File.ReadAllText(file)) { name = last };
            }
            else if (type == typeof(GameObject) || type == typeof(Object) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject prefab = new GameObject(last, false);
                prefab.placeholder = true;
                prefab.isAsset = true;
                o = prefab;
                Action<GameObject> builder;
                if (Engine.prefabBuilders.TryGetValue(path, out builder)) builder(prefab);
                if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract) o = prefab.FindComponent(type) ?? prefab.AddComponent(type);
            }
            else o = (Object)Activator.CreateInstance(type, true);
            o.name = last;
            cache[key] = o;
            return o;
        }
        /// <summary>
        /// Always returns an empty array; Unity returns every matching asset under the folder.
        /// </summary>
        public static T[] LoadAll<T>(string path) where T : Object { return new T[0]; }
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
        public static void UnloadAsset(Object asset) { }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
        public static void LogException(Exception exception) { Console.WriteLine("Exception: " + exception); }
        public static void DrawLine(Vector3 a, Vector3 b, Color c) { }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string File { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, string>();
                if (System.IO.File.Exists(File))
                {
                    foreach (string line in System.IO.File.ReadAllLines(File))
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0) values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
                    }
                }
                return values;
            }
        }
        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n"); }
        static string Unescape(string s) { return s.Replace("\\n", "\n").Replace("\\t", "\t").Replace("\\\\", "\\"); }
        /// <summary>
        /// Each set rewrites the file at once; Unity keeps changes in memory until Save is called
        /// or the application quits.
        /// </summary>
        static void Set(string key, string value) { Values[key] = value; Save(); }
        static string Get(string key) { string v; return Values.TryGetValue(key, out v) ? v : null; }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            System.IO.File.WriteAllLines(File, Values.Select(p => Escape(p.Key) + "\t" + Escape(p.Value)));
        }
        /// <summary>Forgets what was read, so that the next call reads the file again (the folder may have changed).</summary>
        public static void Reload() { values = null; }
        public static void SetInt(string key, int value) { Set(key, "i" + value); }
        public static void SetFloat(string key, float value) { Set(key, "f" + value.ToString("R", System.Globalization.CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, "s" + value); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { string v = Get(key); int r; return v != null && v[0] == 'i' && int.TryParse(v.Substring(1), out r) ? r : defaultValue; }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue)
        {
            string v = Get(key); float r;
            return v != null && v[0] == 'f' && float.TryParse(v.Substring(1), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out r) ? r : defaultValue;
        }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { string v = Get(key); return v != null && v[0] == 's' ? v.Substring(1) : defaultValue; }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        static string dataDir;
        /// <summary>The folder of the player's files (PlayerPrefs, saved chats): UNITY_PERSISTENT_DATA_PATH, or one under the temp folder.</summary>
        public static string persistentDataPath
        {
            get { return dataDir ?? (dataDir = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH") ?? Path.Combine(Path.GetTempPath(), "jhgame-player")); }
            set { dataDir = value; PlayerPrefs.Reload(); }
        }
        public static string dataPath { get { return AppContext.BaseDirectory; } }
        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
        public static string temporaryCachePath { get { return Path.GetTempPath(); } }
        /// <summary>
        /// Always reports LinuxPlayer, whatever machine runs it.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static string version { get; set; } = "1.0";
        public static string identifier { get { return "com.peltenix.cr"; } }
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static int targetFrameRate { get; set; } = 30;
        public static bool runInBackground { get; set; }
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
        /// <summary>The URLs that the game asked to open (no browser here).</summary>
        public static readonly List<string> openedUrls = new List<string>();
        public static void OpenURL(string url) { openedUrls.Add(url); Debug.Log("OpenURL " + url); }
        public static bool quitting;
        public static void Quit() { quitting = true; }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        public static int sleepTimeout { get; set; }
        public static bool fullScreen { get; set; }
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
    }
    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32, A = 97, D = 100, S = 115, W = 119, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Home = 278, Mouse0 = 323 }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
        public int fingerId { get; set; }
    }
    public static class Input
    {
        /// <summary>The keys held down now (the host sets them).</summary>
        public static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>();
        public static Vector3 mousePosition { get; set; }
        /// <summary>
        /// There are never any touches: touchCount is zero and GetTouch returns an empty Touch.
        /// </summary>
        public static int touchCount { get { return 0; } }
        public static Touch GetTouch(int i) { return new Touch(); }
        public static bool GetKey(KeyCode key) { return keysHeld.Contains(key); }
        /// <summary>
        /// Returns true on every frame the key is held, unlike Unity, where it is true only in the
        /// frame the key went down.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) { return keysHeld.Contains(key); }
        /// <summary>
        /// Always false, so a key release is never reported.
        /// </summary>
        public static bool GetKeyUp(KeyCode key) { return false; }
        /// <summary>
        /// Mouse buttons always read as up and axes as zero, whatever the host sets.
        /// </summary>
        public static bool GetMouseButtonDown(int b) { return false; }
        public static bool GetMouseButton(int b) { return false; }
        public static bool GetMouseButtonUp(int b) { return false; }
        public static float GetAxis(string name) { return 0f; }
    }
    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier { get { return "jhgame-" + Environment.MachineName; } }
        public static string deviceModel { get { return "stand-in"; } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
    }
    public static class Handheld { public static void Vibrate() { } }

    public sealed class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
        public void AddBinaryData(string fieldName, byte[] contents) { AddField(fieldName, Convert.ToBase64String(contents)); }
        public Dictionary<string, string> headers { get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; } }
        public byte[] data { get { return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => WWW.EscapeURL(f.Key) + "=" + WWW.EscapeURL(f.Value)))); } }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        readonly Task<HttpResponseMessage> request;
        byte[] body;
        string failure;
        bool finished;

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            HttpRequestMessage message = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
            if (postData != null) message.Content = new ByteArrayContent(postData);
            if (headers != null)
            {
                foreach (KeyValuePair<string, string> h in headers)
                {
                    if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) { if (message.Content != null) message.Content.Headers.TryAddWithoutValidation(h.Key, h.Value); }
                    else if (!string.IsNullOrEmpty(h.Value)) message.Headers.TryAddWithoutValidation(h.Key, h.Value);
                }
            }
            try { request = client.SendAsync(message); }
            catch (Exception e) { failure = e.Message; finished = true; }
            Engine.requests.Add(this);
        }

        internal void Wait()
        {
            if (finished) return;
            try
            {
                HttpResponseMessage r = request.Result;
                body = r.Content.ReadAsByteArrayAsync().Result;
                responseHeaders = r.Headers.Concat(r.Content.Headers).ToDictionary(h => h.Key.ToUpperInvariant(), h => string.Join(",", h.Value));
                if (!r.IsSuccessStatusCode) failure = (int)r.StatusCode + " " + r.ReasonPhrase;
            }
            catch (Exception e) { failure = (e.InnerException ?? e).Message; }
            finished = true;
        }

        public string url { get; private set; }
        public bool isDone { get { return finished; } }
        public float progress { get { return finished ? 1f : 0f; } }
        public override bool keepWaiting { get { return !finished; } }
        public string error { get { return failure; } }
        public byte[] bytes { get { return body ?? new byte[0]; } }
        public string text { get { return body == null ? "" : Encoding.UTF8.GetString(body); } }
        public Dictionary<string, string> responseHeaders { get; private set; } = new Dictionary<string, string>();
        /// <summary>
        /// Returns a new empty 100 by 100 texture on each call; Unity decodes the downloaded image.
        /// </summary>
        public Texture2D texture { get { return new Texture2D(); } }
        public void Dispose() { }
        public static string EscapeURL(string s) { return Uri.EscapeDataString(s ?? "").Replace("%20", "+"); }
        public static string UnEscapeURL(string s) { return Uri.UnescapeDataString((s ?? "").Replace("+", " ")); }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public float pitch { get; set; } = 1f;
        public bool playOnAwake { get; set; }
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop or Pause, since nothing ends the clip; in Unity a clip
        /// that does not loop stops playing when it ends.
        /// </summary>
        public void Play() { isPlaying = clip != null; }
        public void Stop() { isPlaying = false; }
        public void Pause() { isPlaying = false; }
        /// <summary>
        /// Plays nothing and leaves isPlaying unchanged.
        /// </summary>
        public void PlayOneShot(AudioClip c) { }
        public void PlayOneShot(AudioClip c, float volumeScale) { }
    }
    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    public struct AnimatorStateInfo
    {
        public float normalizedTime { get; set; }
        public bool IsName(string name) { return false; }
    }
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public float speed { get; set; } = 1f;
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public bool hasBoundPlayables { get { return runtimeAnimatorController != null; } }
        public void SetTrigger(string name) { parameters[name] = true; }
        public void ResetTrigger(string name) { parameters.Remove(name); }
        public void SetBool(string name, bool v) { parameters[name] = v; }
        public bool GetBool(string name) { object v; return parameters.TryGetValue(name, out v) && (bool)v; }
        public void SetInteger(string name, int v) { parameters[name] = v; }
        public int GetInteger(string name) { object v; return parameters.TryGetValue(name, out v) ? (int)v : 0; }
        public void SetFloat(string name, float v) { parameters[name] = v; }
        public float GetFloat(string name) { object v; return parameters.TryGetValue(name, out v) ? (float)v : 0f; }
        public void Play(string state) { }
        public void Play(string state, int layer) { }
        public void Play(string state, int layer, float normalizedTime) { }
        /// <summary>
        /// Always reports a finished state with normalizedTime 1, and IsName is always false,
        /// whatever triggers were set.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { return new AnimatorStateInfo { normalizedTime = 1f }; }
    }
    public class Animation : Behaviour
    {
        public bool isPlaying { get; private set; }
        public bool Play() { return true; }
        public bool Play(string name) { return true; }
        public void Stop() { }
    }

    public class ParticleSystem : Component
    {
        public struct MinMaxCurve
        {
            public float constant;
            public static implicit operator MinMaxCurve(float v) { return new MinMaxCurve { constant = v }; }
        }
        public struct MainModule
        {
            public MinMaxCurve startDelay { get; set; }
            public MinMaxCurve duration { get; set; }
            public bool loop { get; set; }
        }
        /// <summary>
        /// Returns a fresh struct on each call, so settings made through it are lost; Unity's
        /// MainModule writes through to the particle system.
        /// </summary>
        public MainModule main { get { return new MainModule(); } }
        public bool isPlaying { get; private set; }
        public bool isStopped { get { return !isPlaying; } }
        public void Play() { isPlaying = true; }
        public void Play(bool withChildren) { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void Stop(bool withChildren) { isPlaying = false; }
        public void Pause() { isPlaying = false; }
        public void Clear() { }
        public void Simulate(float t) { }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material material { get; set; } = new Material();
        public Material sharedMaterial { get { return material; } set { material = value; } }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
    }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
    }
    public class MeshRenderer : Renderer { }

    public enum RigidbodyType2D { Dynamic, Kinematic, Static }
    public enum ForceMode2D { Force, Impulse }
    public class Rigidbody2D : Component
    {
        static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        public Rigidbody2D() { bodies.Add(this); }
        /// <summary>Moves each body by its velocity and slows it by its drag (no gravity, no collisions).</summary>
        internal static void Simulate(float dt)
        {
            bodies.RemoveAll(b => b.destroyed);
            foreach (Rigidbody2D b in bodies.ToArray())
            {
                if (!b.simulated || b.bodyType == RigidbodyType2D.Static || b.gameObject == null || !b.gameObject.activeInHierarchy) continue;
                b.transform.position += (Vector3)(b.velocity * dt);
                b.velocity = b.velocity * Mathf.Max(0f, 1f - b.drag * dt);
            }
        }
        public float drag { get; set; }
        public Vector2 velocity { get; set; }
        public float gravityScale { get; set; } = 1f;
        public bool isKinematic { get; set; }
        public RigidbodyType2D bodyType { get; set; }
        public bool simulated { get; set; } = true;
        public Vector2 position { get { return transform.position; } set { transform.position = value; } }
        public void MovePosition(Vector2 p) { transform.position = p; }
        /// <summary>
        /// Adds the force straight to velocity, ignoring mass, time step and mode; Unity scales a
        /// Force by mass and time.
        /// </summary>
        public void AddForce(Vector2 f) { velocity += f; }
        public void AddForce(Vector2 f, ForceMode2D mode) { velocity += f; }
    }
    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        /// <summary>For the host, as the 2D physics is not rebuilt: this collider enters the trigger at a scene path, whose scripts get OnTriggerEnter2D(this).</summary>
        public void EnterTrigger(string path) { GameObject.Find(path).SendMessage("OnTriggerEnter2D", this); }
    }
    public class BoxCollider2D : Collider2D { public Vector2 size { get; set; } = Vector2.one; }
    public class CircleCollider2D : Collider2D { public float radius { get; set; } = 0.5f; }
    public class Collision2D
    {
        public Collider2D collider { get; set; }
        public GameObject gameObject { get { return collider?.gameObject; } }
        public Transform transform { get { return collider?.transform; } }
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Returns whatever Camera is found; Unity's main is the enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main { get { return Object.FindObjectOfType<Camera>(); } }
        public float orthographicSize { get; set; } = 5f;
        public Color backgroundColor { get; set; }
        public float depth { get; set; }
        /// <summary>
        /// Returns the point unchanged; Unity maps between screen and world through the camera's
        /// projection.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p) { return p; }
        public Vector3 WorldToScreenPoint(Vector3 p) { return p; }
        public Vector3 WorldToViewportPoint(Vector3 p) { return p; }
    }

    public class LayerMask
    {
        /// <summary>
        /// Always returns layer 0, and GetMask always returns 0; Unity returns the named layer's
        /// index, or -1 for an unknown name.
        /// </summary>
        public static int NameToLayer(string name) { return 0; }
        public static int GetMask(params string[] names) { return 0; }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get { return 0; } }
        public bool isLoaded { get { return true; } }
    }
    public static class SceneManager
    {
        /// <summary>Loads the scene at the end of this frame: its objects go, the host's builder of that name runs.</summary>
        public static void LoadScene(string sceneName) { Engine.LoadSceneLater(sceneName); }
        /// <summary>
        /// The mode is ignored, so an Additive load acts like the call above.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode) { Engine.LoadSceneLater(sceneName); }
        /// <summary>
        /// Loading by build index does nothing here; Unity loads the scene at that index.
        /// </summary>
        public static void LoadScene(int index) { }
        public static AsyncOperation LoadSceneAsync(string sceneName) { Engine.LoadSceneLater(sceneName); return new AsyncOperation(); }
        public static Scene GetActiveScene() { return new Scene { name = Engine.activeScene }; }
    }
}

namespace UnityEngine.PlayerLoop
{
    public struct PlayerLoopSystem { }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequest { }
}
