// Stand-in for the Unity engine's services (UnityEngine): Application, Time, Debug, Input, Physics,
// PlayerPrefs, JsonUtility and RemoteSettings.
using System.Collections;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public enum RuntimePlatform { IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }

    public static class Application
    {
        /// <summary>
        /// Fixed at Android unless set internally; Unity reports the platform actually running.
        /// </summary>
        public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.Android;
        public static bool isEditor => platform == RuntimePlatform.LinuxEditor;
        /// <summary>
        /// Always true here; Unity gives false in the editor outside play mode.
        /// </summary>
        public static bool isPlaying => true;
        public static string identifier => "com.valratra.zigzag";
        public static string persistentDataPath { get; internal set; } = ".";
        public static void Quit() => Engine.Quit();
        /// <summary>
        /// Only prints the address; Unity opens it in the system browser.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine($"Opening URL {url}");
    }

    public static class Time
    {
        /// <summary>
        /// A fixed sixtieth of a second here; Unity gives the measured time of the last frame.
        /// </summary>
        public static float deltaTime => 1f / 60f;
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine($"Error: {message}");
        public static void LogException(Exception exception) => Console.Error.WriteLine($"Exception: {exception}");
    }

    public enum KeyCode { Escape = 27 }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Engine.KeysDown.Contains(key);
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Collider collider;
    }

    public static class Physics
    {
        /// <summary>
        /// Every active box the ray enters within maxDistance; a box that holds the ray's origin is
        /// not hit.
        /// </summary>
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance)
        {
            var hits = new List<RaycastHit>();
            foreach (GameObject go in Engine.Objects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                // Only BoxCollider components are tested, unlike Unity, which tests every kind of
                // collider; hits carry just the collider, with no point or distance.
                foreach (BoxCollider box in go.GetComponents<BoxCollider>())
                {
                    Vector3 o = go.transform.InverseTransformPoint(ray.origin) - box.center;
                    Vector3 d = go.transform.InverseTransformPoint(ray.origin + ray.direction) - box.center - o;
                    Vector3 half = box.size / 2f;
                    float near = float.NegativeInfinity, far = float.PositiveInfinity;
                    bool miss = false;
                    foreach (var (oi, di, hi) in new[] { (o.x, d.x, half.x), (o.y, d.y, half.y), (o.z, d.z, half.z) })
                    {
                        if (MathF.Abs(di) < 1e-8f) { if (oi < -hi || oi > hi) miss = true; continue; }
                        float t1 = (-hi - oi) / di, t2 = (hi - oi) / di;
                        near = MathF.Max(near, MathF.Min(t1, t2));
                        far = MathF.Min(far, MathF.Max(t1, t2));
                    }
                    if (miss || near > far || near < 0 || near > maxDistance) continue;
                    hits.Add(new RaycastHit { collider = box });
                }
            }
            return hits.ToArray();
        }
    }

    /// <summary>Kept in PlayerPrefs.json under persistentDataPath; written by Save and on quit.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> _values;
        private static string File => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        private static Dictionary<string, string> Values =>
            _values ??= System.IO.File.Exists(File)
                ? JsonSerializer.Deserialize<Dictionary<string, string>>(System.IO.File.ReadAllText(File))
                : new Dictionary<string, string>();

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static string GetString(string key) => Values.TryGetValue(key, out string v) ? v : "";
        public static void SetString(string key, string value) => Values[key] = value;
        public static void DeleteAll() => Values.Clear();
        public static void Save() => System.IO.File.WriteAllText(File, JsonSerializer.Serialize(Values));
    }

    /// <summary>Public and [SerializeField] fields of serializable objects, lists and arrays.</summary>
    public static class JsonUtility
    {
        public static string ToJson(object obj) => ToNode(obj)?.ToJsonString() ?? "";

        public static T FromJson<T>(string json) => (T)FromNode(JsonNode.Parse(json), typeof(T));

        private static IEnumerable<FieldInfo> Fields(Type type) =>
            type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized);

        private static JsonNode ToNode(object value)
        {
            switch (value)
            {
                case null: return null;
                case string or bool or int or long or float or double: return JsonValue.Create(value);
                case Enum e: return JsonValue.Create(Convert.ToInt32(e));
                case IList list:
                    var array = new JsonArray();
                    foreach (object item in list) array.Add(ToNode(item));
                    return array;
                // No [Serializable] check is made, so nested objects of any class are written;
                // Unity skips fields whose class lacks that attribute.
                default:
                    var obj = new JsonObject();
                    foreach (FieldInfo f in Fields(value.GetType())) obj[f.Name] = ToNode(f.GetValue(value));
                    return obj;
            }
        }

        private static object FromNode(JsonNode node, Type type)
        {
            if (node == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type == typeof(string)) return node.GetValue<string>();
            if (type.IsEnum) return Enum.ToObject(type, node.GetValue<int>());
            if (type.IsPrimitive) return node.Deserialize(type);
            if (type.IsArray)
            {
                var items = node.AsArray().Select(n => FromNode(n, type.GetElementType())).ToArray();
                Array array = Array.CreateInstance(type.GetElementType(), items.Length);
                for (int i = 0; i < items.Length; i++) array.SetValue(items[i], i);
                return array;
            }
            if (typeof(IList).IsAssignableFrom(type))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (JsonNode n in node.AsArray()) list.Add(FromNode(n, type.GetGenericArguments()[0]));
                return list;
            }
            object result = Activator.CreateInstance(type, true);
            JsonObject obj = node.AsObject();
            foreach (FieldInfo f in Fields(type))
                if (obj.TryGetPropertyValue(f.Name, out JsonNode n)) f.SetValue(result, FromNode(n, f.FieldType));
            return result;
        }
    }

    /// <summary>
    /// Values from the start's remote settings file (a JSON object of strings); Completed is raised
    /// once, on a frame after the first subscriber came.
    /// </summary>
    public static class RemoteSettings
    {
        private static Dictionary<string, string> _values = new Dictionary<string, string>();
        private static Action<bool, bool, int> _completed;
        private static int _subscribedFrame = -1;
        private static bool _raised;

        public static event Action<bool, bool, int> Completed
        {
            add { _completed += value; if (_subscribedFrame < 0) _subscribedFrame = Time.frameCount; }
            remove { _completed -= value; }
        }

        public static string GetString(string key) => _values.TryGetValue(key, out string v) ? v : "";

        internal static void Load(string file)
        {
            if (file != null) _values = JsonSerializer.Deserialize<Dictionary<string, string>>(System.IO.File.ReadAllText(file));
        }

        internal static void Tick()
        {
            if (_raised || _completed == null || Time.frameCount <= _subscribedFrame) return;
            _raised = true;
            // The first and third arguments are fixed at true and 200; Unity passes what the
            // server actually answered.
            _completed(true, _values.Count > 0, 200);
        }
    }
}
