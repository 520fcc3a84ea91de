// Stands in for Unity's UnityEngine.EventSystems: the event system (pointer-over-UI answered by a host flag), event data and handler interfaces.
using System;

namespace UnityEngine.EventSystems
{
    // Not a scene component here: one static instance, made on first use.
    public class EventSystem
    {
        static EventSystem s_Current;

        // Host flag: whether the pointer is over a UI element.
        public static bool pointerOverUI;

        public static EventSystem current
        {
            // Never null in this stub, because an instance is made on first read, whereas Unity
            // gives null when no event system is enabled in the scene.
            get { return s_Current ?? (s_Current = new EventSystem()); }
            set { s_Current = value; }
        }

        /// <summary>
        /// Returns only the host-set flag, whereas Unity asks the current input module whether the
        /// pointer is over a UI object.
        /// </summary>
        public bool IsPointerOverGameObject() { return pointerOverUI; }

        internal static void ResetState()
        {
            s_Current = null;
            pointerOverUI = false;
        }
    }

    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return enabled && gameObject.activeInHierarchy; }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IScrollHandler : IEventSystemHandler { void OnScroll(PointerEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
}
