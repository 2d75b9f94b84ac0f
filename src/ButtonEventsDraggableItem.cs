/*
 * Forwards pointer and drag events from this child object to the DraggableItem in parent through
 * ExecuteEvents, so dragging on the child moves the parent. While a drag runs, the child's Button,
 * if any, is disabled so the release ending the drag does not also count as a click. It is turned
 * back on at drag end. parent must be assigned before any event arrives.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;



public class ButtonEventsDraggableItem : MonoBehaviour, IDragHandler, IEndDragHandler, IBeginDragHandler, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{
    public DraggableItem parent;

    Button button;

    void Awake()
    {
        button = GetComponent<Button>();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        ExecuteEvents.Execute(parent.gameObject, eventData, ExecuteEvents.pointerDownHandler);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        ExecuteEvents.Execute(parent.gameObject, eventData, ExecuteEvents.pointerUpHandler);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        ExecuteEvents.Execute(parent.gameObject, eventData, ExecuteEvents.pointerExitHandler);
    }

    public virtual void OnBeginDrag(PointerEventData eventData)
    {
        ExecuteEvents.Execute(parent.gameObject, eventData, ExecuteEvents.beginDragHandler);

        if (button != null)
        {
            button.enabled = false;
        }
    }

    public virtual void OnDrag(PointerEventData eventData)
    {
        ExecuteEvents.Execute(parent.gameObject, eventData, ExecuteEvents.dragHandler);
    }

    public virtual void OnEndDrag(PointerEventData eventData)
    {
        ExecuteEvents.Execute(parent.gameObject, eventData, ExecuteEvents.endDragHandler);

        if (button != null)
        {
            button.enabled = true;
        }
    }
}
