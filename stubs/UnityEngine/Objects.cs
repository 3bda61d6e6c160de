// Stand-in for the Unity engine's object model (UnityEngine): objects, game objects, components,
// behaviours with coroutines, transforms, assets and the attributes the sources carry.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private string _name;
        internal bool destroyed;

        public string name
        {
            get { return this is Component c ? c.gameObject._name : _name; }
            set { if (this is Component c) c.gameObject._name = value; else _name = value; }
        }

        private static bool IsNull(Object o) => (object)o == null || o.destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object u ? this == u : o == null && IsNull(this);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name;

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
            (T)Clone(original, parent, (position, rotation));

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in Engine.Objects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                if (go is T t) return t;
                foreach (Component c in go.components)
                    if (c is T found) return found;
            }
            return null;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            Transform t = target is GameObject g ? g.transform : ((Component)target).transform;
            while (t.parent != null) t = t.parent;
            t.gameObject.keptOnLoad = true;
        }

        /// <summary>
        /// Copies the object tree with its components' serialized fields; references inside the tree
        /// point at the copies, others stay shared. The copy wakes once it is complete.
        /// </summary>
        private static Object Clone(Object original, Transform parent, (Vector3, Quaternion)? pose)
        {
            GameObject source = original is GameObject g ? g : ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            Engine.Loading++;
            GameObject copy;
            try
            {
                copy = CopyTree(source, map);
                foreach (var pair in map)
                    if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
                copy.name = source.name + "(Clone)";
                copy.transform.SetParent(parent, false);
                if (pose.HasValue) { copy.transform.position = pose.Value.Item1; copy.transform.rotation = pose.Value.Item2; }
            }
            finally { Engine.Loading--; }
            if (copy.activeInHierarchy) Engine.Activate(copy);
            return map[original];
        }

        private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            copy.SetActive(source.activeSelf);
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components)
                if (!(c is Transform)) map[c] = copy.AddComponentRaw(c.GetType());
            foreach (Transform child in source.transform.children)
                CopyTree(child.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }

        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsNotSerialized || f.IsInitOnly) continue;
                    object value = f.GetValue(from);
                    // Values that are not engine objects are assigned as they are, so a list,
                    // array or class field ends up shared by the original and the copy, unlike
                    // Unity, which gives the copy its own serialized data.
                    if (value is Object o && map.TryGetValue(o, out Object mapped)) value = mapped;
                    f.SetValue(to, value);
                }
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keptOnLoad;
        private bool _activeSelf = true;

        public Transform transform { get; }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.gameObject = this;
            this.components.Add(transform);
            Engine.Register(this);
            foreach (Type t in components)
                if (t != typeof(RectTransform)) AddComponent(t);
        }

        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy => !destroyed && _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (value == _activeSelf) return;
            bool was = activeInHierarchy;
            _activeSelf = value;
            Engine.HierarchyChanged(this, was);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            Component c = AddComponentRaw(type);
            if (c is Behaviour b && activeInHierarchy && Engine.Loading == 0) Engine.Wake(b);
            return c;
        }

        internal Component AddComponentRaw(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes<RequireComponent>(true))
                if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            Engine.Register(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        private static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            found.AddRange(go.components.OfType<T>());
            foreach (Transform child in go.transform.children) Collect(child.gameObject, includeInactive, found);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        [SerializeField] private bool _enabled = true;
        internal bool awoken, started, enabledCalled;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (gameObject.activeInHierarchy && Engine.Loading == 0)
                {
                    if (value) Engine.Wake(this);
                    else Engine.Disable(this);
                }
            }
        }

        public bool isActiveAndEnabled => _enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{name}' is inactive!");
                return null;
            }
            var c = new Coroutine { routine = routine, owner = this };
            coroutines.Add(c);
            c.Step();
            return c;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine == null) return;
            routine.done = true;
            coroutines.Remove(routine);
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in coroutines) c.done = true;
            coroutines.Clear();
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal bool done;
        internal int resumeFrame;
        internal float resumeTime;

        /// <summary>Runs the routine to its next yield and notes when it may go on.</summary>
        internal void Step()
        {
            bool more;
            try { more = routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (done) return;
            if (!more) { done = true; owner.coroutines.Remove(this); return; }
            resumeFrame = Time.frameCount + 1;
            // Only WaitForSeconds delays a resume past the next frame; a yielded Coroutine or
            // AsyncOperation is not waited on here, unlike Unity, which resumes the routine only
            // after it finishes.
            resumeTime = routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
        }
    }

    /// <summary>
    /// Space has only Self here, and Rotate ignores relativeTo, always turning about local axes;
    /// Unity also has Space.World, which turns about world axes.
    /// </summary>
    public enum Space { Self }

    public class Transform : Component
    {
        private Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();
        private Vector3 _localPosition = Vector3.zero;
        private Quaternion _localRotation = Quaternion.identity;
        private Vector3 _localScale = Vector3.one;

        public Transform parent { get { return _parent; } set { SetParent(value); } }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            bool was = gameObject.activeInHierarchy;
            _parent?.children.Remove(this);
            _parent = newParent;
            _parent?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = _parent == null ? Vector3.one : _parent.lossyScale;
                _localScale = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
            }
            Engine.HierarchyChanged(gameObject, was);
        }

        public Vector3 localPosition { get { return _localPosition; } set { _localPosition = value; } }
        public Quaternion localRotation { get { return _localRotation; } set { _localRotation = value; } }
        public Vector3 localScale { get { return _localScale; } set { _localScale = value; } }
        public Vector3 localEulerAngles { get { return _localRotation.eulerAngles; } set { _localRotation = Quaternion.Euler(value); } }
        public Vector3 lossyScale => _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale);

        public Vector3 position
        {
            get { return _parent == null ? _localPosition : _parent.TransformPoint(_localPosition); }
            set { _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return _parent == null ? _localRotation : _parent.rotation * _localRotation; }
            set { _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 local = _localPosition + _localRotation * Vector3.Scale(_localScale, p);
            return _parent == null ? local : _parent.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 q = Quaternion.Inverse(_localRotation) * ((_parent == null ? p : _parent.InverseTransformPoint(p)) - _localPosition);
            return new Vector3(q.x / _localScale.x, q.y / _localScale.y, q.z / _localScale.z);
        }

        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo = Space.Self)
        {
            _localRotation = _localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
        }
    }

    public class RectTransform : Transform
    {
        /// <summary>
        /// Without anchors or pivot, anchoredPosition here is simply the x and y of localPosition;
        /// in Unity it is measured from the anchor reference point, so the two differ unless the
        /// anchors sit at the parent's pivot.
        /// </summary>
        public Vector2 anchoredPosition { get { return localPosition; } set { localPosition = new Vector3(value.x, value.y, localPosition.z); } }
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// The new instance gets no Awake or OnEnable here, unlike Unity, which sends both from
        /// CreateInstance.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject => Activator.CreateInstance<T>();
    }

    /// <summary>Art placeholders: named, nothing drawn.</summary>
    public class Material : Object { }
    public class Sprite : Object { }
    public class AudioClip : Object { }

    public class Renderer : Component
    {
        [SerializeField] private Material _material;
        /// <summary>
        /// The getter returns the assigned material itself, so a change reaches every renderer
        /// sharing it, unlike Unity, whose material getter gives this renderer its own copy.
        /// </summary>
        public Material material { get { return _material; } set { _material = value; } }
    }

    /// <summary>Plays nothing; prints the clip it would play.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public void Play() => Console.WriteLine($"♪ {clip?.name}{(loop ? " (looped)" : "")}");
        public void PlayOneShot(AudioClip clip, float volumeScale) => Console.WriteLine($"♪ {clip?.name} x{volumeScale:0.##}");
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop is called, while in Unity it turns false by itself once
        /// a non-looping system has finished.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class Collider : Component { }

    public class BoxCollider : Collider
    {
        [SerializeField] private Vector3 _center = Vector3.zero;
        [SerializeField] private Vector3 _size = Vector3.one;
        public Vector3 center { get { return _center; } set { _center = value; } }
        public Vector3 size { get { return _size; } set { _size = value; } }
    }

    /// <summary>
    /// FogMode has no members here, whereas Unity's has Linear, Exponential and ExponentialSquared.
    /// </summary>
    public enum FogMode { }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }
        public string fileName { get; set; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ColorUsageAttribute : Attribute
    {
        public ColorUsageAttribute(bool showAlpha, bool hdr) { }
    }
}
