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

    /// <summary>
    /// Empty in this stub, unlike Unity's interface, which declares
    /// OnPointerClick(PointerEventData); the three drag interfaces below are empty too, where
    /// Unity's declare OnBeginDrag, OnDrag and OnEndDrag.
    /// </summary>
    public interface IPointerClickHandler : IEventSystemHandler
    {
    }

    public interface IBeginDragHandler : IEventSystemHandler
    {
    }

    public interface IDragHandler : IEventSystemHandler
    {
    }

    public interface IEndDragHandler : IEventSystemHandler
    {
    }

    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }

    /// <summary>
    /// Carries no data here; Unity's holds the pointer position, button and press state.
    /// </summary>
    public class PointerEventData
    {
    }

    public class EventSystem : UIBehaviour
    {
        // Host-facing pointer: each sends to the first object from target up its parents that has an
        // active handler, like ExecuteEvents.ExecuteHierarchy, and returns that object (null if none).
        public static GameObject SendPointerDown(GameObject target)
        {
            return ExecuteHierarchy<IPointerDownHandler>(target, new PointerEventData(), (h, d) => h.OnPointerDown(d));
        }

        public static GameObject SendPointerUp(GameObject target)
        {
            return ExecuteHierarchy<IPointerUpHandler>(target, new PointerEventData(), (h, d) => h.OnPointerUp(d));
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
