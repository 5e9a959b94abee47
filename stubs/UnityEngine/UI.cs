// Stand-in for Unity's UI and event system (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems):
// the values the scripts set and read, and pointer events handed to handlers and EventTrigger entries.
// Nothing is drawn; the host program sends the pointer events.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        private float _alpha = 1f;

        /// <summary>Clamped to 0..1, as in Unity.</summary>
        public float alpha { get { return _alpha; } set { _alpha = Mathf.Clamp01(value); } }
    }
}

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();

        /// <summary>
        /// Invokes onClick whatever the state; Unity's Button ignores the click unless it is active
        /// and interactable and the left button was used.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData) { onClick.Invoke(); }
    }

    public class Text : MonoBehaviour
    {
        public string text { get; set; } = "";
    }

    public class Image : MonoBehaviour
    {
        /// <summary>
        /// Stored as given; Unity's Image clamps fillAmount to 0..1.
        /// </summary>
        public float fillAmount { get; set; } = 1f;
    }

    public class Slider : MonoBehaviour
    {
        /// <summary>
        /// No range is kept here, so any value is stored; Unity's Slider clamps it between minValue
        /// and maxValue.
        /// </summary>
        public float value { get; set; }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public class UnityEvent
    {
        private readonly List<UnityAction> _calls = new List<UnityAction>();
        public void AddListener(UnityAction call) { _calls.Add(call); }
        public void RemoveListener(UnityAction call) { _calls.Remove(call); }
        public void Invoke() { _calls.ToList().ForEach(c => c()); }
    }

    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> _calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { _calls.Add(call); }
        public void Invoke(T0 arg0) { _calls.ToList().ForEach(c => c(arg0)); }
    }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData { }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position { get; set; }
        public Vector2 pressPosition { get; set; }
        public Vector2 delta { get; set; }
    }

    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }

    public enum EventTriggerType { PointerDown = 2, PointerUp = 3 }

    /// <summary>Hands pointer down and up to the entries registered for them.</summary>
    public class EventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public class TriggerEvent : UnityEvent<BaseEventData> { }

        public class Entry
        {
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers { get; set; } = new List<Entry>();

        public void OnPointerDown(PointerEventData eventData) { Execute(EventTriggerType.PointerDown, eventData); }
        public void OnPointerUp(PointerEventData eventData) { Execute(EventTriggerType.PointerUp, eventData); }

        private void Execute(EventTriggerType id, BaseEventData eventData)
        {
            foreach (var entry in triggers.Where(t => t.eventID == id).ToList()) entry.callback.Invoke(eventData);
        }
    }
}
