// Stand-in for Unity's UI and event system modules (not Unity's code): texts, images and buttons
// hold their state; nothing is drawn, and the example delivers taps and drags.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
    }

    public class CanvasScaler : Behaviour
    {
    }

    public class Button : Behaviour
    {
        public UnityEvent onClick { get; private set; } = new UnityEvent();

        /// <summary>A copied button keeps the listeners it had but gets its own event.</summary>
        internal override void OnCopied() => onClick = new UnityEvent(onClick);
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> m_listeners = new List<UnityAction>();

        public UnityEvent()
        {
        }

        internal UnityEvent(UnityEvent source)
        {
            m_listeners.AddRange(source.m_listeners);
        }

        public void AddListener(UnityAction call) => m_listeners.Add(call);

        public void Invoke()
        {
            foreach (UnityAction listener in m_listeners.ToArray())
            {
                listener();
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        /// <summary>Screen pixels.</summary>
        public Vector2 position;
    }

    public interface IEventSystemHandler
    {
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }
}
