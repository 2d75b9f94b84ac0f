/*
 * Deletes any Block dragged onto it, and toggles a delete-mode flag that is copied to
 * BlockGrid.instance.deleting.
 */
using UnityEngine;
using UnityEngine.EventSystems;


public class TrashBin : MonoBehaviour, IDropHandler {

	bool deleting;

	public void OnDrop(PointerEventData eventData) {

		var block = DraggableItem.currentDragged as Block;
		if (block != null) {
			block.Delete();
		}
	}

	public void ToggleDeleteMode() {
		deleting = !deleting;
		BlockGrid.instance.deleting = deleting;
	}
}
