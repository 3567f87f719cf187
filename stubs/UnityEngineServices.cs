// Stand-in for the UnityEngine game engine's services (values, storage, web, media, the phone):
// not the engine, only the members that src/ calls. Settings are environment variables:
// UNITY_PERSISTENT_DATA_PATH (the save folder), UNITY_OFFLINE=1 (no internet), http_proxy (for WWW),
// SSL_CERT_FILE (the certificates, PEM, that WWW trusts for https in place of the system's).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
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
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public static Quaternion identity => new Quaternion { w = 1 };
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

        public static Color white => new Color(1, 1, 1);
        public static Color clear => new Color(0, 0, 0, 0);

        public static Color Lerp(Color from, Color to, float t)
        {
            t = Math.Clamp(t, 0f, 1f);
            return new Color(from.r + (to.r - from.r) * t, from.g + (to.g - from.g) * t,
                from.b + (to.b - from.b) * t, from.a + (to.a - from.a) * t);
        }

        public override string ToString() => $"RGBA({r:0.###}, {g:0.###}, {b:0.###}, {a:0.###})";
    }

    /// <summary>Kept in PlayerPrefs.json in persistentDataPath; Save writes the file.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string loadedFrom;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values = File.Exists(loadedFrom)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(loadedFrom))
                        : new Dictionary<string, string>();
                }
                return values;
            }
        }

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out string v) ? v : defaultValue;
        public static void SetString(string key, string value) => Values[key] = value;
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out string v) ? int.Parse(v) : defaultValue;
        public static void SetInt(string key, int value) => Values[key] = value.ToString();
        /// <summary>
        /// Changes stay in memory until Save is called; Unity also writes them when the application
        /// quits, and Application.Quit here does not.
        /// </summary>
        public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
    }

    /// <summary>Public fields, handed on to System.Text.Json.</summary>
    public static class JsonUtility
    {
        /// <summary>
        /// System.Text.Json also writes and reads public properties, which Unity's JsonUtility
        /// ignores, as it handles only serializable fields.
        /// </summary>
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        public static bool runInBackground;

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH")
                    ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "shooter");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static NetworkReachability internetReachability =>
            Environment.GetEnvironmentVariable("UNITY_OFFLINE") == "1" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>
        /// Only prints the address; Unity opens it in the browser.
        /// </summary>
        public static void OpenURL(string url) => Engine.Print("open url: " + url);

        public static void Quit()
        {
            Engine.Print("quit");
            // Only stops Engine.Run before its next frame; Unity ends the application.
            Engine.QuitRequested = true;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 1280 × 720, whatever the display; Unity reports the real screen size.
        /// </summary>
        public static int width => 1280;
        public static int height => 720;
    }

    public enum AndroidActivityIndicatorStyle
    {
        DontShow = -1,
        Large = 0
    }

    public static class Handheld
    {
        /// <summary>
        /// The style is ignored, as the printed indicator has no look; in Unity it chooses the
        /// indicator that StartActivityIndicator shows.
        /// </summary>
        public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style)
        {
        }

        public static void StartActivityIndicator() => Engine.Print("activity indicator: on");
        public static void StopActivityIndicator() => Engine.Print("activity indicator: off");
    }

    public sealed class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
        public void AddField(string fieldName, int value) => AddField(fieldName, value.ToString());
    }

    /// <summary>A real HTTP request: GET, or POST of the form; http_proxy and SSL_CERT_FILE are honoured.</summary>
    public sealed class WWW
    {
        readonly Task request;
        byte[] bytes = new byte[0];
        string failure;

        public WWW(string url) : this(url, null)
        {
        }

        public WWW(string url, WWWForm form)
        {
            request = Send(url, form);
        }

        async Task Send(string url, WWWForm form)
        {
            string proxy = Environment.GetEnvironmentVariable("http_proxy");
            SocketsHttpHandler handler = new SocketsHttpHandler { UseProxy = proxy != null, Proxy = proxy == null ? null : new WebProxy(proxy) };
            string roots = Environment.GetEnvironmentVariable("SSL_CERT_FILE");
            try
            {
                if (roots != null)
                {
                    // Set here too: the native library sees only the variable the process started with.
                    X509ChainPolicy trust = new X509ChainPolicy { TrustMode = X509ChainTrustMode.CustomRootTrust, RevocationMode = X509RevocationMode.NoCheck };
                    trust.CustomTrustStore.ImportFromPemFile(roots);
                    handler.SslOptions.CertificateChainPolicy = trust;
                }
                // A request is given up after 10 seconds and reported through error; Unity's WWW
                // sets no such limit.
                using (HttpClient client = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(10) })
                using (HttpResponseMessage answer = form == null
                    ? await client.GetAsync(url)
                    : await client.PostAsync(url, new FormUrlEncodedContent(form.fields)))
                {
                    bytes = await answer.Content.ReadAsByteArrayAsync();
                    if (!answer.IsSuccessStatusCode) failure = (int)answer.StatusCode + " " + answer.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                failure = e.Message;
            }
        }

        internal void Wait() => request.Wait();

        public string error => failure;
        public string text => Encoding.UTF8.GetString(bytes);
        public Texture2D texture => Texture2D.FromImage(bytes);
    }

    public enum TextureFormat
    {
        RGB24 = 3
    }

    /// <summary>A blank picture: there is no renderer.</summary>
    public sealed class Texture2D : Object
    {
        public int width { get; }
        public int height { get; }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height)
        {
        }

        /// <summary>The size of a PNG, or a blank 8 x 8 texture when the bytes are no image.</summary>
        internal static Texture2D FromImage(byte[] data)
        {
            // Only a PNG's size is read; a JPEG, which Unity decodes, counts here as no image.
            bool png = data.Length > 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G';
            return png ? new Texture2D(ReadInt(data, 16), ReadInt(data, 20)) : new Texture2D(8, 8);
        }

        static int ReadInt(byte[] data, int at) => (data[at] << 24) | (data[at + 1] << 16) | (data[at + 2] << 8) | data[at + 3];

        /// <summary>
        /// Copies no pixels, unlike Unity, which reads them from the screen; EncodeToPNG then gives
        /// an all-black RGB image of the texture's size.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        public void Apply()
        {
        }

        public byte[] EncodeToPNG()
        {
            byte[] raw = new byte[(width * 3 + 1) * height];
            MemoryStream pixels = new MemoryStream();
            using (ZLibStream z = new ZLibStream(pixels, CompressionLevel.Fastest, true)) z.Write(raw, 0, raw.Length);
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            byte[] header = new byte[13];
            WriteInt(header, 0, width);
            WriteInt(header, 4, height);
            header[8] = 8;
            header[9] = 2;
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", pixels.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void WriteInt(byte[] data, int at, int value)
        {
            data[at] = (byte)(value >> 24);
            data[at + 1] = (byte)(value >> 16);
            data[at + 2] = (byte)(value >> 8);
            data[at + 3] = (byte)value;
        }

        static void Chunk(Stream png, string type, byte[] data)
        {
            byte[] body = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            byte[] number = new byte[4];
            WriteInt(number, 0, data.Length);
            png.Write(number, 0, 4);
            png.Write(body, 0, body.Length);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            WriteInt(number, 0, (int)~crc);
            png.Write(number, 0, 4);
        }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, name = "avatar" };
    }

    public sealed class AudioClip : Object
    {
    }

    /// <summary>A played sound is printed.</summary>
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;

        public void Play() => Engine.Print("sound: " + clip?.name);
        public void PlayOneShot(AudioClip one) => Engine.Print("sound: " + one?.name);
    }

    /// <summary>Keeps its bools, triggers and last CrossFade state.</summary>
    public sealed class Animator : Behaviour
    {
        Dictionary<string, bool> bools = new Dictionary<string, bool>();
        HashSet<string> triggers = new HashSet<string>();
        public string state { get; private set; }

        public void SetBool(string key, bool value) => bools[key] = value;
        public bool GetBool(string key) => bools.TryGetValue(key, out bool v) && v;
        /// <summary>
        /// A trigger stays set until ResetTrigger, as there is no state machine; in Unity a
        /// transition that uses it clears it.
        /// </summary>
        public void SetTrigger(string key) => triggers.Add(key);
        public void ResetTrigger(string key) => triggers.Remove(key);
        public void CrossFade(string stateName, float transitionDuration) => state = stateName;

        internal override Component CloneFor(GameObject go)
        {
            Animator a = (Animator)base.CloneFor(go);
            a.bools = new Dictionary<string, bool>(bools);
            a.triggers = new HashSet<string>(triggers);
            return a;
        }
    }

    public sealed class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying never turns false again; in Unity it does once the particles have finished.
        /// </summary>
        public void Play() => isPlaying = true;
    }

    public class Collider : Component
    {
    }

    public sealed class NavMeshAgent : Behaviour
    {
    }

    public delegate void AndroidJavaRunnable();

    /// <summary>
    /// The phone, reached through Java: the activity, the toast plugin, intents and Uri. A toast's
    /// text and a started intent with its action and extras are printed.
    /// </summary>
    public class AndroidJavaObject : IDisposable
    {
        readonly string className;
        readonly List<string> extras = new List<string>();
        string value;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
        }

        public void Call(string methodName, params object[] args) => Call<object>(methodName, args);

        public T Call<T>(string methodName, params object[] args)
        {
            // Only these method names take effect. Any other call does nothing and returns
            // default(T), where Unity would call the Java method.
            switch (methodName)
            {
                case "setAction":
                case "setType":
                    extras.Add(methodName.Substring(3).ToLower() + ": " + args[0]);
                    return (T)(object)this;
                case "putExtra":
                    extras.Add(args[0] + ": " + args[1]);
                    return (T)(object)this;
                case "showMessage":
                    Engine.Print("toast: " + args[0]);
                    break;
                case "runOnUiThread":
                    ((AndroidJavaRunnable)args[0])();
                    break;
                case "startActivity":
                    Engine.Print("intent: " + args[0]);
                    break;
            }
            return default(T);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            AndroidJavaObject made = new AndroidJavaObject(methodName == "parse" ? "android.net.Uri" : className);
            made.value = methodName == "parse" ? (string)args[0] : null;
            return (T)(object)made;
        }

        /// <summary>currentActivity, or an Intent constant such as ACTION_SEND or EXTRA_TEXT.</summary>
        public T GetStatic<T>(string fieldName)
        {
            if (fieldName == "currentActivity") return (T)(object)new AndroidJavaObject("android.app.Activity");
            string[] parts = fieldName.Split(new[] { '_' }, 2);
            return (T)(object)("android.intent." + parts[0].ToLower() + "." + parts[1]);
        }

        public override string ToString() => value ?? className + " {" + string.Join(", ", extras) + "}";

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public sealed class Text : Graphic
    {
        public string text = "";
    }

    public sealed class Image : Graphic
    {
        public Sprite sprite;
        public Sprite overrideSprite;
        public float fillAmount = 1f;
    }

    public sealed class Button : Behaviour
    {
        public Image image => GetComponent<Image>();
    }

    public sealed class Slider : Behaviour
    {
        public float value;
    }

    public sealed class GridLayoutGroup : Behaviour
    {
        public Vector2 cellSize;
        public Vector2 spacing;
    }

    public sealed class ScrollRect : Behaviour
    {
    }
}
