/*
 * Lets a UI object be dragged with the pointer and always puts it back at its starting position on
 * release.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class block : MonoBehaviour,
IBeginDragHandler, IDragHandler, IEndDragHandler{

    public Vector3 positionToReturnTo;
    public enum Slot {ONE,TWO,THREE,FOUR};

    public Slot typeOfItem;
    public void OnBeginDrag(PointerEventData eventData){
        positionToReturnTo = transform.position;
        // With raycasts no longer blocked by this object, objects beneath it can receive the drop;
        // a CanvasGroup must be on the same object.
        GetComponent<CanvasGroup>().blocksRaycasts = false;
        Debug.Log("OnBeginDrag");
    }

    public void OnDrag(PointerEventData eventData){
        transform.position = eventData.position;
        Debug.Log("OnDrag");
    }

    public void OnEndDrag(PointerEventData eventData){
        GetComponent<CanvasGroup>().blocksRaycasts = true;
        // It returns to the start even after a successful drop.
        transform.position = positionToReturnTo;
        Debug.Log("OnEndDrag");
    }
}
