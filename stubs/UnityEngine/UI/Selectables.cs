// Stands in for UnityEngine.UI.Selectable, Button, Slider, Toggle and ScrollRect: values with
// Unity's clamping and change events; Button and Toggle answer the host's pointer clicks, Slider its press and drag.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
        internal bool Usable => isActiveAndEnabled && interactable;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
        /// <summary>
        /// Any pointer button clicks here; Unity's Button reacts only to the left button.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData) { if (Usable) onClick.Invoke(); }
    }

    public class Slider : Selectable, IPointerDownHandler, IDragHandler
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        float _min, _max = 1f, _value;
        bool _whole;
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        public float minValue { get => _min; set { _min = value; Set(_value); } }
        public float maxValue { get => _max; set { _max = value; Set(_value); } }
        public bool wholeNumbers { get => _whole; set { _whole = value; Set(_value); } }
        public float value { get => _whole ? (float)Math.Round(_value) : _value; set => Set(value); }
        public virtual void OnPointerDown(PointerEventData eventData) => Follow(eventData);
        public virtual void OnDrag(PointerEventData eventData) => Follow(eventData);

        /// <summary>As a player's press or drag: the value from the pointer's place along the slider's rect, left to right.</summary>
        void Follow(PointerEventData d)
        {
            if (!Usable || !(transform is RectTransform rt)) return;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(rt, d.position, d.pressEventCamera, out Vector2 p);
            value = Mathf.Lerp(_min, _max, (p.x - rt.rect.xMin) / rt.rect.width);
        }

        void Set(float v)
        {
            v = Mathf.Clamp(v, _min, _max);
            if (_whole) v = (float)Math.Round(v);
            if (v == _value) return;
            _value = v;
            onValueChanged.Invoke(v);
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        bool _on;
        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
        public bool isOn { get => _on; set { if (_on == value) return; _on = value; onValueChanged.Invoke(value); } }
        public virtual void OnPointerClick(PointerEventData eventData) { if (Usable) isOn = !isOn; }
    }

    public class ScrollRect : UIBehaviour
    {
        public RectTransform content { get; set; }
        public float horizontalNormalizedPosition { get; set; }
        public float verticalNormalizedPosition { get; set; }
    }
}

namespace UnityEngine
{
    public static class RectTransformUtility
    {
        /// <summary>Screen-space overlay canvas: the rect's position is its screen point in pixels; its scale divides.</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // The camera argument is ignored, rotation is left out and the result is always true;
            // Unity casts the point onto the rect's plane through the camera and returns false
            // when it misses.
            Vector2 d = screenPoint - (Vector2)rect.position;
            Vector3 s = rect.lossyScale;
            localPoint = new Vector2(d.x / s.x, d.y / s.y);
            return true;
        }
    }
}
