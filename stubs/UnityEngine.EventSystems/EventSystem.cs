// Stand-in for Unity's UnityEngine.EventSystems: handler interfaces, event data, and an event system that the host drives by GameObject (no raycasting).
using System;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
            selectedObject = eventSystem != null ? eventSystem.currentSelectedGameObject : null;
        }

        public GameObject selectedObject { get; set; }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public Vector2 position { get; set; }
        public Vector2 pressPosition { get; set; }
        public Vector2 delta { get; set; }
        public GameObject pointerPress { get; set; }
        public GameObject pointerDrag { get; set; }
        public int clickCount { get; set; }
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        public GameObject currentSelectedGameObject { get; private set; }

        private void OnEnable()
        {
            current = this;
        }

        private void OnDisable()
        {
            if (current == this)
            {
                current = null;
            }
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            currentSelectedGameObject = selected;
        }

        // Host-facing pointer: each sends to the first object from target up its parents that has an
        // active handler, like ExecuteEvents.ExecuteHierarchy, and returns that object (null if none).
        public static GameObject SendPointerDown(GameObject target)
        {
            return ExecuteHierarchy<IPointerDownHandler>(target, NewData(target), (h, d) => h.OnPointerDown(d));
        }

        public static GameObject SendPointerUp(GameObject target)
        {
            return ExecuteHierarchy<IPointerUpHandler>(target, NewData(target), (h, d) => h.OnPointerUp(d));
        }

        // A click is a press, a release and a click, as a tap gives (a Button reacts to the click).
        public static GameObject SendPointerClick(GameObject target)
        {
            PointerEventData data = NewData(target);
            data.pointerPress = ExecuteHierarchy<IPointerDownHandler>(target, data, (h, d) => h.OnPointerDown(d));
            ExecuteHierarchy<IPointerUpHandler>(target, data, (h, d) => h.OnPointerUp(d));
            data.clickCount = 1;
            return ExecuteHierarchy<IPointerClickHandler>(target, data, (h, d) => h.OnPointerClick(d));
        }

        // A swipe of delta screen units: begin drag, drag, end drag.
        public static GameObject SendDrag(GameObject target, Vector2 delta)
        {
            PointerEventData data = NewData(target);
            data.pointerDrag = ExecuteHierarchy<IBeginDragHandler>(target, data, (h, d) => h.OnBeginDrag(d));
            data.delta = delta;
            data.position = data.pressPosition + delta;
            ExecuteHierarchy<IDragHandler>(target, data, (h, d) => h.OnDrag(d));
            return ExecuteHierarchy<IEndDragHandler>(target, data, (h, d) => h.OnEndDrag(d));
        }

        private static PointerEventData NewData(GameObject target)
        {
            Vector3 mouse = Input.mousePosition;
            var position = new Vector2(mouse.x, mouse.y);
            return new PointerEventData(current) { position = position, pressPosition = position };
        }

        private static GameObject ExecuteHierarchy<T>(GameObject target, PointerEventData data, Action<T, PointerEventData> send)
            where T : class, IEventSystemHandler
        {
            for (Transform node = target != null ? target.transform : null; node != null; node = node.parent)
            {
                if (!node.gameObject.activeInHierarchy)
                {
                    continue;
                }
                bool handled = false;
                foreach (Component component in node.GetComponents<Component>())
                {
                    if (component is T handler && (!(component is Behaviour behaviour) || behaviour.isActiveAndEnabled))
                    {
                        send(handler, data);
                        handled = true;
                    }
                }
                if (handled)
                {
                    return node.gameObject;
                }
            }
            return null;
        }
    }
}
