/*
 * Works as a palette button inside a scroll list. Drags that stay level are passed on to the
 * enclosing ScrollRect, while an upward pull of more than 120 pixels spawns a clone of
 * itemToIntantiate under parent and hands the ongoing drag to it. When
 * TutorialManager.isEnableDrag is false, the pull opens a popup instead, at most once per drag.
 */
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using System;

public class DraggableInstantiator : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler {

    public DraggableItem itemToIntantiate;
    public Transform parent;

    public int id = -1;
    public Text _title;

    private float yStartDrag;
    private GameObject scrollRect;
    public bool popUpAbleToOpen;

    private static Action<RESPONSE_POPUP> da;

    private void Start() {

        // Climbs up from the parent and stops at the first ancestor that has a ScrollRect.
        Transform tmpRoot = transform.parent;
        ScrollRect scroll = null;
        do {
            scroll = tmpRoot.GetComponent<ScrollRect>();
            tmpRoot = tmpRoot.parent;
        }
        while (scroll == null);

        scrollRect = scroll.gameObject;

    }

    public void OnBeginDrag(PointerEventData data) {
        popUpAbleToOpen = true;
        yStartDrag = data.position.y;
        ExecuteEvents.Execute(scrollRect, data, ExecuteEvents.beginDragHandler);
    }

    public void OnDrag(PointerEventData data) {
        // Screen y grows upward: a drag that starts at y 200 spawns a clone once it passes 320.
        if (data.position.y - yStartDrag > 120f) {
            if (TutorialManager.isEnableDrag){
                Instantiate(data);
            }
            else {
                if (popUpAbleToOpen){
                    SystemPopup.OpenSimplePopUp("$004$TUTORIAL", "$420$Tutorial terminato. Passa alla modalità CREA se vuoi costruire uno schema nuovo", TutorialManager.CallbackPopup);
                    popUpAbleToOpen = false;
                }
            }
      

            // Ends this object's own drag, which also ends the drag forwarded to the scroll rect.
            ExecuteEvents.Execute(gameObject, data, ExecuteEvents.endDragHandler);
        } else {
            ExecuteEvents.Execute(scrollRect, data, ExecuteEvents.dragHandler);

        }
        
    }

    public void OnEndDrag(PointerEventData data) {
       ExecuteEvents.Execute(scrollRect, data, ExecuteEvents.endDragHandler);
    }

    public void Instantiate(PointerEventData data) {
        var obj = Instantiate(data.position);
        var item = obj.GetComponent<DraggableItem>();
        if (item != null) {
            // FirstDrag lets the clone handle the drag at once, without a long press.
            item.FirstDrag();
        }
        // Redirecting pointerDrag sends later drag events to the clone instead of this button.
        data.pointerDrag = obj;

        ExecuteEvents.Execute(obj, data, ExecuteEvents.beginDragHandler);
    }

    public GameObject Instantiate(Vector2 pos) {
        var clone = Instantiate(itemToIntantiate.gameObject, parent);
        clone.GetComponent<RectTransform>().position = pos;
        // Uses the same 0.4 scale as the start block placed by BlockGrid.
        clone.transform.localScale = new Vector3(0.4f, 0.4f, 1);
        clone.name = "tmp";

        var graphicBlock = clone.GetComponent<GraphicBlock>();
        if (graphicBlock != null){
            graphicBlock.SetId(id);
        }
        return clone;
    }

    public void setButton(int p_id, Transform p_grid) {

        id = p_id;
        parent = p_grid;

        if (_title != null) {
            _title.text = SoundCollector.singleton().getNamebyID(id);
        }
    }


}
