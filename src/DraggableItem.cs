/*
 * Base class for draggable pieces that move only once armed, either by FirstDrag or by holding the
 * pointer still for half a second, which also plays a brief scale pulse. Until armed, begin, drag
 * and end events are forwarded to the grid's ScrollRect, so the grid scrolls instead. Each end of
 * drag disarms the item again, and currentDragged names the item being moved while a drag is live.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;

public class DraggableItem : MonoBehaviour, IDragHandler, IEndDragHandler, IBeginDragHandler, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler {

	protected bool invalidDrag;
	public static DraggableItem currentDragged;

	private float timeDown = -1f;
	private static float TIMER_DRAG = 0.5f;

	public void OnPointerDown(PointerEventData eventData) {
		// Starts the long-press countdown that Update runs down; a release, an exit or a drag that
		// starts first cancels it.
		timeDown = TIMER_DRAG;
	}
	public void OnPointerUp(PointerEventData eventData) {
		timeDown = -1f;
	}
	public void OnPointerExit(PointerEventData eventData) {
		timeDown = -1f;
	}

	public virtual void OnBeginDrag(PointerEventData eventData) {
		if (valid) {
			BeginDrag(eventData);
		} else {
			ExecuteEvents.Execute(BlockGrid.instance.gridRect.gameObject, eventData, ExecuteEvents.beginDragHandler);
		}

		timeDown = -1f;
	}

	public virtual void OnDrag(PointerEventData eventData) {
		if (valid) {
			Drag(eventData);
		} else {
			ExecuteEvents.Execute(BlockGrid.instance.gridRect.gameObject, eventData, ExecuteEvents.dragHandler);

		}
	}

	public virtual void OnEndDrag(PointerEventData eventData) {
		if (valid) {
			EndDrag(eventData);
		} else {
			ExecuteEvents.Execute(BlockGrid.instance.gridRect.gameObject, eventData, ExecuteEvents.endDragHandler);
		}
		valid = false;
		timeDown = -1f;
	}

	private bool valid;
	public void FirstDrag() {
		valid = true;
	}

	public void StartClick() {
		timeDown = TIMER_DRAG;
	}

	public virtual void BeginDrag(PointerEventData eventData) {
		currentDragged = this;
		// More than one touch marks the drag invalid, and Drag then leaves the position unchanged.
		invalidDrag = Input.touchCount > 1;
	}

	public virtual void Drag(PointerEventData eventData) {
		invalidDrag = Input.touchCount > 1;
		if (invalidDrag)
			return;

		// Follows Input.mousePosition rather than the event position.
		transform.position = Input.mousePosition;
	}

	public virtual void EndDrag(PointerEventData eventData) {
		currentDragged = null;
		invalidDrag = Input.touchCount > 1;
	}

	void Update() {
		if (timeDown > 0f) {
			timeDown -= Time.deltaTime;
			if (timeDown <= 0f) {
				StartBoing();
				timeDown = -1f;
			}
		}
	}

	Coroutine boing;
	Vector3 scale;

	void StopBoing() {
		if (boing != null) {
			transform.localScale = scale;
			StopCoroutine(boing);
			boing = null;
		}
	}

	void StartBoing() {
		if (boing != null)
			StopBoing();

		boing = StartCoroutine(Boing());
		// Arming happens here, when the long press completes.
		valid = true;
	}

	IEnumerator Boing() {

		scale = transform.localScale;
		// Grows by 10% over 0.1 seconds, then shrinks back to the scale saved here, which
		// StopBoing restores if the pulse is interrupted.
		Vector3 target = transform.localScale * 1.1f;
		float duration = 0.1f;

		float time = 0f;
		while (time < duration) {
			yield return new WaitForEndOfFrame();
			time += Time.deltaTime;
			transform.localScale = Vector3.Lerp(scale, target, time / duration);
		}
		transform.localScale = target;

		time = 0f;
		while (time < duration) {
			yield return new WaitForEndOfFrame();
			time += Time.deltaTime;
			transform.localScale = Vector3.Lerp(target, scale, time / duration);
		}
		transform.localScale = scale;

	}
}
