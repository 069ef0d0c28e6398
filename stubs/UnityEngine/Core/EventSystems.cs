// Stand-in for UnityEngine.EventSystems: the EventSystem (pointer over UI while the host's click or drag
// is handled), pointer event data and the handler interfaces that Engine.Click/Drag call.
namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }

    public class UIBehaviour : MonoBehaviour { }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
        public Vector2 pressPosition { get; set; }
        public Vector2 delta { get; set; }
        public bool dragging { get; set; }
        public Camera pressEventCamera { get; set; }
        public int pointerId { get; set; } = -1;
        public int clickCount { get; set; }
    }

    public class EventSystem : UIBehaviour
    {
        static EventSystem _current;
        /// <summary>Made on demand (an "EventSystem" object) when the scene has none.</summary>
        public static EventSystem current
        {
            get => _current ? _current : _current = new GameObject("EventSystem").AddComponent<EventSystem>();
            set => _current = value;
        }
        public int pixelDragThreshold { get; set; } = 10;
        /// <summary>True while the frame handles a click or drag the host gave on a UI object.</summary>
        public bool IsPointerOverGameObject() => Engine.pointerOverUI;
        public bool IsPointerOverGameObject(int pointerId) => Engine.pointerOverUI;
        void OnEnable() { _current = this; }
    }
}
