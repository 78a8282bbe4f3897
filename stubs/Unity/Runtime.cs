// Stand-in for Unity's runtime services: Time, Input, Debug, Application, PlayerPrefs (in memory, written
// through to a file the host names), JsonUtility (through System.Text.Json), Resources, assets, AudioSource and WWW.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Time
    {
        internal static double timeAsDouble;
        public static float time { get { return (float)timeAsDouble; } }
        /// <summary>
        /// deltaTime is always one sixtieth of a second here, unlike Unity, where it is the
        /// measured length of the last frame.
        /// </summary>
        public static float deltaTime { get { return 1f / 60f; } }
    }

    public enum KeyCode { None, Space, Return, Escape, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static bool mouseDown;
        internal static void Clear() { keys.Clear(); mouseDown = false; }
        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
        /// <summary>
        /// No touch is ever reported here, unlike Unity, which counts the touches on the screen.
        /// </summary>
        public static int touchCount { get { return 0; } }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public class MissingReferenceException : Exception { public MissingReferenceException(string message) : base(message) { } }

    public class SerializeField : Attribute { }
    public class HideInInspector : Attribute { }
    public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

    public enum SystemLanguage { Chinese, English, French, German, Japanese, Korean, Russian, Spanish, ChineseSimplified, ChineseTraditional, Unknown }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        /// <summary>
        /// This can be set here; in Unity it is read-only and reports the device's connection.
        /// </summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
        /// <summary>
        /// The URL is only printed here; Unity opens it in the browser or the app that handles it.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
        public static SystemLanguage systemLanguage
        {
            get
            {
                var c = CultureInfo.CurrentUICulture;
                if (c.TwoLetterISOLanguageName == "zh")
                    return c.Name.Contains("Hant") || c.Name.EndsWith("TW") || c.Name.EndsWith("HK") ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
                if (c.Equals(CultureInfo.InvariantCulture)) return SystemLanguage.English;
                var n = c.IsNeutralCulture ? c : c.Parent;
                return Enum.TryParse(n.EnglishName, out SystemLanguage l) ? l : SystemLanguage.Unknown;
            }
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> values = new Dictionary<string, JsonElement>();
        internal static string file;
        internal static void Reset() { values.Clear(); file = null; }
        internal static void Open(string path)
        {
            file = path;
            values = path != null && File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path)) : new Dictionary<string, JsonElement>();
        }
        static void Set(string key, object value)
        {
            values[key] = JsonSerializer.SerializeToElement(value);
            if (file != null) File.WriteAllText(file, JsonSerializer.Serialize(values));
        }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static int GetInt(string key, int defaultValue = 0)
        {
            return values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number ? v.GetInt32() : defaultValue;
        }
        public static string GetString(string key, string defaultValue = "")
        {
            return values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
        }
        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void DeleteAll()
        {
            values.Clear();
            if (file != null) File.WriteAllText(file, "{}");
        }
    }

    public static class JsonUtility
    {
        // Public fields and [SerializeField] ones, as Unity serializes them; no properties.
        static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            IncludeFields = true,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { Fields } }
        };
        static void Fields(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object) return;
            foreach (var p in info.Properties.Where(p => p.AttributeProvider is PropertyInfo).ToList()) info.Properties.Remove(p);
            foreach (var f in info.Type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(f => f.IsDefined(typeof(SerializeField))))
            {
                var p = info.CreateJsonPropertyInfo(f.FieldType, f.Name);
                p.Get = f.GetValue;
                p.Set = f.SetValue;
                info.Properties.Add(p);
            }
        }
        public static string ToJson(object obj) { return JsonSerializer.Serialize(obj, obj.GetType(), options); }
        public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, options); }
    }

    public static class Resources
    {
        public static Object Load(string path) { return Engine.resources.TryGetValue(path, out var o) ? o : null; }
        public static T Load<T>(string path) where T : Object { return Load(path) as T; }
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }
    public class AsyncOperation : YieldInstruction { }

    public class Texture2D : Object
    {
        public int width { get; private set; }
        public int height { get; private set; }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }
    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        /// <summary>
        /// The rect and pivot are ignored here; Unity cuts the sprite from that rect of the texture
        /// and puts its origin at that pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture }; }
    }
    public class Font : Object { }
    public class AudioClip : Object { }
    public class TextAsset : Object
    {
        public string text { get; private set; }
        public TextAsset(string text) { this.text = text; }
    }

    /// <summary>Plays nothing; keeps the clip it was last given.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        /// <summary>
        /// The delay is ignored and nothing sounds; Unity starts playback after that many seconds.
        /// </summary>
        public void PlayDelayed(float delay) { isPlaying = true; }
        public void Pause() { isPlaying = false; }
        /// <summary>
        /// This replaces clip here, unlike Unity, where PlayOneShot leaves the source's clip as it
        /// was.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { this.clip = clip; }
        public void PlayOneShot(AudioClip clip, float volumeScale) { this.clip = clip; }
    }

    /// <summary>A real HTTP GET; a coroutine that yields it resumes when it is done.</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly Task<(byte[], string)> request;
        public WWW(string url) { request = Get(url); }
        static async Task<(byte[], string)> Get(string url)
        {
            try
            {
                using (var response = await client.GetAsync(url).ConfigureAwait(false))
                {
                    var body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    return (body, response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase);
                }
            }
            catch (Exception e) { return (new byte[0], e.Message); }
        }
        public bool isDone { get { return request.IsCompleted; } }
        public override bool keepWaiting { get { return !isDone; } }
        public byte[] bytes { get { return request.Result.Item1; } }
        public string error { get { return request.Result.Item2; } }
        public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
        /// <summary>
        /// Only the width and height are read from the PNG or JPEG header, and the texture holds no
        /// pixels, unlike Unity, which decodes the image; a body in neither form gives an 8 by 8
        /// texture.
        /// </summary>
        public Texture2D texture
        {
            get
            {
                var b = bytes;
                if (b.Length > 24 && b[0] == 0x89 && b[1] == 'P')
                    return new Texture2D(b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19], b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23]);
                for (int i = 2; i + 8 < b.Length; i += 2 + (b[i + 2] << 8 | b[i + 3]))
                {
                    // JPEG: walk the segments to the frame header (SOF0-SOF15 but DHT, JPG and DAC).
                    int m = b[i + 1];
                    if (b[i] == 0xFF && m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
                        return new Texture2D(b[i + 7] << 8 | b[i + 8], b[i + 5] << 8 | b[i + 6]);
                }
                return new Texture2D(8, 8);
            }
        }
        public void Dispose() { }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
        public GameObject[] GetRootGameObjects() { return Engine.roots.ToArray(); }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene { buildIndex = Engine.sceneIndex }; }
        public static void LoadScene(int sceneBuildIndex)
        {
            if (Engine.inFrame) Engine.pendingScene = sceneBuildIndex;
            else Engine.LoadScene(sceneBuildIndex);
        }
    }
}
