// Stand-in for Unity's UI and event types (UnityEngine.Events, UnityEngine.UI, UnityEngine.EventSystems): they hold
// what the scripts set and call their listeners; the host clicks, types and drags for a person.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        UnityAction calls;
        public void AddListener(UnityAction call) { calls += call; }
        public void Invoke() { calls?.Invoke(); }
    }

    public class UnityEvent<T0>
    {
        UnityAction<T0> calls;
        public void AddListener(UnityAction<T0> call) { calls += call; }
        public void Invoke(T0 arg0) { calls?.Invoke(arg0); }
    }
}

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Text : MonoBehaviour
    {
        public string text = "";
    }

    public class InputField : MonoBehaviour
    {
        public string text = "";
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Only BeginDrag is defined here; Unity's EventTriggerType also lists pointer, drop, scroll,
    /// select and other events.
    /// </summary>
    public enum EventTriggerType { BeginDrag }

    public class BaseEventData { }

    public class EventTrigger : MonoBehaviour
    {
        public class TriggerEvent : UnityEvent<BaseEventData> { }

        public class Entry
        {
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers = new List<Entry>();

        // a drag begins on this object
        public virtual void OnBeginDrag(BaseEventData eventData)
        {
            foreach (Entry entry in triggers)
                if (entry.eventID == EventTriggerType.BeginDrag) entry.callback.Invoke(eventData);
        }
    }
}
