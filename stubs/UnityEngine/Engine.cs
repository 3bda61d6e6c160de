// Stand-in for the Unity player loop (UnityEngine): object lifecycle, frames, coroutines and scenes.
// The start (player/) configures it, registers the scenes it builds and runs the frames.
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<Behaviour> Behaviours = new List<Behaviour>();
        internal static readonly HashSet<KeyCode> KeysDown = new HashSet<KeyCode>();
        internal static int Loading;
        private static readonly List<(string name, Action build)> _scenes = new List<(string, Action)>();
        private static readonly Queue<Action> _pending = new Queue<Action>();
        private static readonly Dictionary<(Type, string), MethodInfo> _messages = new Dictionary<(Type, string), MethodInfo>();

        public static bool QuitRequested { get; private set; }

        /// <summary>The loaded scenes' root objects, in the order they were made.</summary>
        public static GameObject[] Roots => Objects.Where(o => o.transform.parent == null).ToArray();

        /// <summary>Sets what a built player would hold: platform, data folder, remote settings and seed.</summary>
        public static void Configure(RuntimePlatform platform, string dataPath, string remoteSettingsFile, int? seed)
        {
            Application.platform = platform;
            Application.persistentDataPath = dataPath;
            Directory.CreateDirectory(dataPath);
            RemoteSettings.Load(remoteSettingsFile);
            if (seed.HasValue) Random.InitState(seed.Value);
        }

        public static void AddScene(string name, Action build) => _scenes.Add((name, build));

        /// <summary>Loads a scene at once, as the player does with its first scene.</summary>
        public static void Open(string name)
        {
            LoadScene(SceneIndex(name), LoadSceneMode.Single, name);
        }

        public static void PressKey(KeyCode key) => KeysDown.Add(key);

        /// <summary>Work that the engine or a service finishes on the next frame.</summary>
        internal static void Later(Action action) => _pending.Enqueue(action);

        public static void Frame()
        {
            Time.frameCount++;
            Time.time += Time.deltaTime;
            for (int n = _pending.Count; n > 0; n--) _pending.Dequeue()();
            Behaviour[] all = Behaviours.ToArray();
            foreach (Behaviour b in all)
                if (!b.started && b.awoken && b.isActiveAndEnabled) { b.started = true; Call(b, "Start"); }
            RemoteSettings.Tick();
            foreach (Behaviour b in all)
                if (b.started && b.isActiveAndEnabled) Call(b, "Update");
            foreach (Behaviour b in all)
                if (b is MonoBehaviour m && m.gameObject.activeInHierarchy)
                    foreach (Coroutine c in m.coroutines.ToArray())
                        if (!c.done && c.resumeFrame <= Time.frameCount && c.resumeTime <= Time.time) c.Step();
            foreach (Behaviour b in all)
                if (b.started && b.isActiveAndEnabled) Call(b, "LateUpdate");
            KeysDown.Clear();
        }

        internal static void Quit()
        {
            foreach (Behaviour b in Behaviours.ToArray())
                if (b.gameObject.activeInHierarchy) Call(b, "OnApplicationQuit");
            PlayerPrefs.Save();
            QuitRequested = true;
        }

        internal static void Register(GameObject go) => Objects.Add(go);

        internal static void Register(Component c)
        {
            if (c is Behaviour b) Behaviours.Add(b);
        }

        internal static void Wake(Behaviour b)
        {
            if (!b.gameObject.activeInHierarchy) return;
            if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
            if (b.enabled && !b.enabledCalled && b.gameObject.activeInHierarchy) { b.enabledCalled = true; Call(b, "OnEnable"); }
        }

        internal static void Disable(Behaviour b)
        {
            if (!b.enabledCalled) return;
            b.enabledCalled = false;
            Call(b, "OnDisable");
        }

        internal static void HierarchyChanged(GameObject go, bool wasActive)
        {
            if (Loading > 0) return;
            bool now = go.activeInHierarchy;
            if (now && !wasActive) Activate(go);
            else if (!now && wasActive) Deactivate(go);
        }

        internal static void Activate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c is Behaviour b && go.activeInHierarchy) Wake(b);
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeInHierarchy) Activate(child.gameObject);
        }

        private static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is Behaviour b) Disable(b);
                if (c is MonoBehaviour m) m.StopAllCoroutines();
            }
            foreach (Transform child in go.transform.children.ToArray()) Deactivate(child.gameObject);
        }

        private static void Call(Behaviour target, string message)
        {
            Type type = target.GetType();
            if (!_messages.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; method == null && t != typeof(Behaviour); t = t.BaseType)
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
                _messages[(type, message)] = method;
            }
            if (method == null) return;
            try { method.Invoke(target, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        internal static AsyncOperation LoadScene(int index, LoadSceneMode mode, string name = null)
        {
            if (index < 0 || index >= _scenes.Count)
            {
                Debug.LogError($"Scene '{name ?? index.ToString()}' couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject go in Objects.ToArray())
                    if (go.transform.parent == null && !go.keptOnLoad) Destroy(go);
            }
            int first = Objects.Count;
            Loading++;
            try { _scenes[index].build(); }
            finally { Loading--; }
            foreach (GameObject go in Objects.Skip(first).ToArray())
                if (go.transform.parent == null && go.activeInHierarchy) Activate(go);
            return new AsyncOperation { isDone = true };
        }

        /// <summary>
        /// An active object gets OnDisable through SetActive here, and its coroutines stop, but no
        /// OnDestroy message is sent, unlike Unity, which sends OnDestroy to each behaviour of an
        /// unloaded scene.
        /// </summary>
        private static void Destroy(GameObject go)
        {
            go.SetActive(false);
            foreach (GameObject g in go.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).ToArray())
            {
                g.destroyed = true;
                Objects.Remove(g);
                foreach (Component c in g.components) { c.destroyed = true; if (c is Behaviour b) Behaviours.Remove(b); }
            }
        }

        internal static AsyncOperation LoadLater(int index, LoadSceneMode mode, string name = null)
        {
            var operation = new AsyncOperation();
            Later(() => operation.isDone = LoadScene(index, mode, name) != null);
            return operation;
        }

        internal static int SceneIndex(string name) => _scenes.FindIndex(s => s.name == name);
    }

    /// <summary>
    /// This AsyncOperation offers only isDone, with no progress, allowSceneActivation or completed
    /// event, all of which Unity's has; a load runs whole in one step, so isDone never shows
    /// partial progress.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    /// <summary>Loads happen on the next frame, as in Unity.</summary>
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.LoadLater(Engine.SceneIndex(sceneName), LoadSceneMode.Single, sceneName);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) => Engine.LoadLater(sceneBuildIndex, mode);
    }
}
