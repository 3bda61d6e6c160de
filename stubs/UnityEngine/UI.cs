// Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems): graphics,
// texts, images, buttons and the pointer handlers the event system calls.
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private UnityAction _listeners;
        public void AddListener(UnityAction call) => _listeners += call;
        public void Invoke() => _listeners?.Invoke();
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public class PointerEventData { }
}

namespace UnityEngine.UI
{
    public class VertexHelper
    {
        public int currentVertCount { get; private set; }
        public void AddVert(Vector3 position, Color color, Vector2 uv0) => currentVertCount++;
        public void Clear() => currentVertCount = 0;
    }

    /// <summary>Nothing is drawn; a rebuild fills the mesh that a renderer would draw.</summary>
    public abstract class Graphic : MonoBehaviour
    {
        [SerializeField] private Color _color = Color.white;
        /// <summary>
        /// Every set marks the graphic dirty in this stub, even when the color is unchanged;
        /// Unity's Graphic marks it dirty only when the color differs.
        /// </summary>
        public Color color { get { return _color; } set { _color = value; SetVerticesDirty(); } }
        public bool IsDirty { get; private set; }

        public virtual void SetMaterialDirty() { IsDirty = true; }
        public virtual void SetVerticesDirty() { IsDirty = true; }

        /// <summary>The mesh as the canvas would rebuild it now.</summary>
        public VertexHelper Rebuild()
        {
            var vh = new VertexHelper();
            OnPopulateMesh(vh);
            IsDirty = false;
            return vh;
        }

        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
            for (int i = 0; i < 4; i++) vh.AddVert(Vector3.zero, color, Vector2.zero);
        }
    }

    public class Image : Graphic
    {
        [SerializeField] private Sprite _sprite;
        /// <summary>
        /// Setting a sprite marks nothing dirty in this stub; Unity's Image marks itself dirty when
        /// the sprite changes.
        /// </summary>
        public Sprite sprite { get { return _sprite; } set { _sprite = value; } }
    }

    public class Text : Graphic
    {
        [SerializeField] private string _text = "";
        public string text { get { return _text; } set { _text = value; } }
    }

    public struct ColorBlock
    {
        public Color normalColor, disabledColor;
        public static ColorBlock defaultColorBlock => new ColorBlock { normalColor = Color.white, disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f) };
    }

    /// <summary>A click on a non-interactable button does nothing.</summary>
    public class Button : MonoBehaviour, IPointerClickHandler
    {
        public class ButtonClickedEvent : Events.UnityEvent { }

        [SerializeField] private bool _interactable = true;
        [SerializeField] private ColorBlock _colors = ColorBlock.defaultColorBlock;

        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
        public bool interactable { get { return _interactable; } set { _interactable = value; } }
        public ColorBlock colors { get { return _colors; } set { _colors = value; } }

        public void OnPointerClick(PointerEventData eventData)
        {
            // Any pointer button clicks here; Unity's Button reacts only to the left button.
            if (interactable && isActiveAndEnabled) onClick.Invoke();
        }
    }
}
