using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


/// <summary>
/// A connection point on a block. Awake finds the owning Block by walking up the parent transforms
/// and saves the slot's size and position. A click sends the slot's sub-grid position to
/// LinkManager. SetActive and UpdatePing switch its image between a solid green marker and a
/// fading, growing glow; the glow always starts from the saved size and position.
/// </summary>
public class LinkSlot : MonoBehaviour {

    public int orderIdentifier = -1;

    public uint compatibility;
    public Vector2 localPosition;

    public LinkType linkType;
    public Block parentBlock;

    private RawImage ri;
    private Vector2 sizeRI;
    private Vector2 positionRI;

    void Awake()
    {
        // The walk starts at the direct parent and stops at the first ancestor with a Block
        // component.
        Transform ancestor = this.transform.parent;

        while (parentBlock == null)
        {
            parentBlock = ancestor.gameObject.GetComponent<Block>();
            ancestor = ancestor.parent;
        }

        ri = GetComponent<RawImage>();
        sizeRI = ri.GetComponent<RectTransform>().rect.size;
        StartPing();

        SetActive(false);
    }

   

    public void ClickCallback(BaseEventData data)
    {
        Vector2 parentPosition = parentBlock.GetCurrentPosition();
        uint parentType = parentBlock.GetBlockType();

        // Cell position scaled into sub-grid units plus the slot's own offset: cell (2, 3) with
        // localPosition (1, 0) gives (2 * SUB_GRID_SIZE + 1, 3 * SUB_GRID_SIZE).
        Vector2 linkPosition = parentPosition * BlockGrid.SUB_GRID_SIZE + this.localPosition;

        LinkManager.SetLink(linkPosition, compatibility, parentType, this);
    }

    /// <summary>
    /// Turning the slot on restores the saved size and position, undoing any ping growth.
    /// </summary>
    public void SetActive(bool isActive)
    {
        if (isActive)
        {
            RectTransform rt = this.gameObject.GetComponent<RectTransform>();

            rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, sizeRI.x);
            rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, sizeRI.y);

            rt.anchoredPosition = positionRI;

            ri.color = Color.green;
        }
        else
        {
            ri.color = Color.white;
        }

    }

    public void Linked(bool linked)
    {
        ri.enabled = !linked;
    }

    public void StartPing()
    {
        RectTransform rectTransform = ri.GetComponent<RectTransform>();
        positionRI = rectTransform.anchoredPosition;
    }

    /// <summary>
    /// A glowing slot's colour is green with alpha below 1, which never equals Color.green, so only
    /// an active slot is skipped. Alpha fades from 0.99 to 0 as t goes 0 to 1.
    /// </summary>
    public void UpdatePing(float t)
    {        
        if (ri.color == Color.green)
            return;
        Color c = Color.green;
        c.a = Mathf.Lerp(0.99f, 0f, t);
        ri.color = c;
        

        RectTransform rt = ri.GetComponent<RectTransform>();
        float expansion = TutorialManager.GlowCurve.Evaluate(t);
        float width = sizeRI.x * (expansion - 1) * 8;
        float height = sizeRI.y * (expansion - 1) * 8;
        // Shifts the rect by half its growth toward the pivot so the centre stays put. With pivot
        // (0, 0) and 16 extra width, x moves by -8.
        Vector2 pivotCompensation = new Vector2((rt.pivot.x - 0.5f) * width, (rt.pivot.y -0.5f) * height); 

        rt.anchoredPosition = positionRI + pivotCompensation;

        rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, sizeRI.x + width);
        rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, sizeRI.y + height);
    }

    /// <summary>
    /// Adds a child Text with no characters, 25 units larger than the slot image, and turns off
    /// raycasts on the image.
    /// </summary>
    private void Expand()
    {
        GameObject expansionObj = new GameObject("Expansion");

        expansionObj.transform.SetParent(this.transform, true);
        expansionObj.transform.localPosition = new Vector3(0, 0, 0);

        Text expansion = expansionObj.AddComponent<Text>();
        expansion.text = "";

        RectTransform rt = expansion.GetComponent<RectTransform>();
        rt.sizeDelta = ri.GetComponent<RectTransform>().sizeDelta + new Vector2(25, 25);
        ri.raycastTarget = false;
    }
}
