/*
 * A drawn connection between an OUT slot and an IN slot. Clicking it while the grid is in delete
 * mode removes it through LinesBuilder and then tells the OUT slot's block with LinkCreated(null,
 * OUT).
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Link : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler, IPointerUpHandler
{
    public LinkSlot IN;
    public LinkSlot OUT;

    //IPointerClickHandler implementation
    public void OnPointerClick(PointerEventData data)
    {
        if (BlockGrid.instance.deleting)
        {
            LinesBuilder.instance.Delete(this);
            OUT.parentBlock.LinkCreated(null, OUT);
        }
    }

    public void OnPointerDown(PointerEventData data)
    {

    }

    public void OnPointerEnter(PointerEventData data)
    {

    }

    public void OnPointerExit(PointerEventData data)
    {

    }

    public void OnPointerUp(PointerEventData data)
    {

    }

}
