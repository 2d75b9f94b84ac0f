// Stand-in for UnityEngine.EventSystems: the handler interfaces, the event data, ExecuteEvents
// (calls the handler interface on the target's components) and the hit test of EventSystem and
// GraphicRaycaster: the rectangles of active raycast targets under a screen point, top-most first
// (none of a canvas whose GraphicRaycaster is off).
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }

    public class BaseEventData
    {
        /// <summary>
        /// The event system argument is ignored, while Unity's BaseEventData keeps it.
        /// </summary>
        public BaseEventData(EventSystem eventSystem)
        {
        }

        /// <summary>
        /// Use does nothing here, while Unity's marks the event as used.
        /// </summary>
        public void Use()
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public GameObject pointerDrag { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }

    public class UIBehaviour : MonoBehaviour
    {
    }

    public class EventSystem : UIBehaviour
    {
        private static EventSystem s_Current;

        // The scene's event system; one is made (kept across scenes) when none is there.
        public static EventSystem current
        {
            get
            {
                // Unity's current gives null when no event system exists, while this getter makes
                // one.
                if (!s_Current)
                {
                    GameObject go = new GameObject("EventSystem");
                    DontDestroyOnLoad(go);
                    s_Current = go.AddComponent<EventSystem>();
                }
                return s_Current;
            }
        }

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            raycastResults.AddRange(HitTest(Engine.AllSceneObjects(), eventData.position));
        }

        // The raycast targets under the point, the last drawn (top-most) first.
        internal static IEnumerable<RaycastResult> HitTest(IEnumerable<GameObject> objects, Vector2 point)
        {
            List<RaycastResult> hits = new List<RaycastResult>();
            foreach (GameObject go in objects)
            {
                if (!go.activeInHierarchy)
                    continue;
                Graphic g = go.GetComponent<Graphic>();
                if (g == null || !g.enabled || !g.raycastTarget || !(go.transform is RectTransform rt))
                    continue;
                if (go.GetComponentsInParent<CanvasGroup>().Any(c => !c.blocksRaycasts))
                    continue;
                if (g.canvas != null && g.canvas.GetComponent<GraphicRaycaster>() is GraphicRaycaster r && !r.enabled)
                    continue;
                if (rt.WorldRect().Contains(point))
                    hits.Add(new RaycastResult { gameObject = go });
            }
            hits.Reverse();
            return hits;
        }
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static EventFunction<IPointerDownHandler> pointerDownHandler = (h, d) => h.OnPointerDown((PointerEventData)d);
        public static EventFunction<IPointerUpHandler> pointerUpHandler = (h, d) => h.OnPointerUp((PointerEventData)d);
        public static EventFunction<IPointerClickHandler> pointerClickHandler = (h, d) => h.OnPointerClick((PointerEventData)d);
        public static EventFunction<IPointerExitHandler> pointerExitHandler = (h, d) => h.OnPointerExit((PointerEventData)d);
        public static EventFunction<IBeginDragHandler> beginDragHandler = (h, d) => h.OnBeginDrag((PointerEventData)d);
        public static EventFunction<IDragHandler> dragHandler = (h, d) => h.OnDrag((PointerEventData)d);
        public static EventFunction<IEndDragHandler> endDragHandler = (h, d) => h.OnEndDrag((PointerEventData)d);
        public static EventFunction<IDropHandler> dropHandler = (h, d) => h.OnDrop((PointerEventData)d);

        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            if (target == null || !target.activeInHierarchy)
                return false;
            bool any = false;
            foreach (Component c in target.m_Components.ToArray())
                if (c is T handler && !(c is Behaviour b && !b.enabled) && !c.m_Destroyed)
                {
                    any = true;
                    try
                    {
                        functor(handler, eventData);
                    }
                    catch (System.Exception e)
                    {
                        Engine.Report(e);
                    }
                }
            return any;
        }

        // The first object from the target up whose components handle the event.
        public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
        {
            for (Transform t = root != null ? root.transform : null; t != null; t = t.parent)
                if (t.gameObject.activeInHierarchy && t.gameObject.m_Components.Any(c => c is T && !(c is Behaviour b && !b.enabled)))
                    return t.gameObject;
            return null;
        }
    }
}
