/*
 * Lets a block be dragged on and off a shared grid. A drag lifts the block out of its cell. The
 * drop then either places it at the cell under the pointer or puts it back where it was. Placing
 * is the same sequence in ManualPlace and in EndDragR: Place, add to BlockGrid.instance.blockList,
 * UpdateGrid, chain to the neighbours at x-1 and x+1 with SetNext(0, ...), then
 * LinkManager.RecreateLinks. The static s_current_block marks the block being dragged, and
 * BeginDrag refuses another drag while it is set. Link slots are shown or hidden through
 * LinkSlot.Linked, and links leave LinkManager.activeLinks through DeleteLinks and Delete.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public abstract class Block : DraggableItem
{
    /// <summary>
    /// Set by BeginDrag and cleared after a drop, or by ReleaseCurrentBlock. If
    /// TutorialManager.BlockPlaced returns false it stays set, so every later BeginDrag returns
    /// early.
    /// </summary>
    public static Block s_current_block = null;

    [SerializeField]
    public static Transform s_support_drag_parent = null;

    /// <summary>
    /// Given a fresh value from BlockGrid.globalIndex on each successful drop, so a block dropped
    /// later gets a higher number.
    /// </summary>
    public int orderIdentifier = -1;

    public string prefabName;

    public Material HighlightedMaterial;   //to be assigned in inspector

    /// <summary>
    /// Grid cell of the block, or -1 while it has none. BeginDrag and Delete skip ResetCell when
    /// either value is -1.
    /// </summary>
    protected int current_pos_x = -1;
    protected int current_pos_y = -1;
    /// <summary>
    /// Half-transparent copy left at the starting spot during a drag. It is destroyed when the drop
    /// finishes or the block is deleted.
    /// </summary>
    private GameObject cloned = null;

    /// <summary>
    /// Texture saved by Activate and put back by Deactivate.
    /// </summary>
    private Texture originalTexture = null;

    /// <summary>
    /// Local position at drag start, restored when the drop is rejected.
    /// </summary>
    protected Vector2 startDragPosition;

    private Transform lastValidParent;

    /// <summary>
    /// Returns whether the block can be placed at given coordinates
    /// </summary>
    public abstract bool CanPlace(int x, int y);

    /// <summary>
    /// Places the block on the grid, at given coordinates
    /// </summary>
    public abstract void Place(int x, int y);

    /// <summary>
    /// Returns block type
    /// </summary>
    public abstract uint GetBlockType();

    public abstract void UpdatePathGrid();

    public abstract void SetNext(int index, Block nextBlock);

    /// <summary>
    /// Called when a link is created, it can be an OUT or an IN or both
    /// </summary>
    public abstract void LinkCreated(LinkSlot IN, LinkSlot OUT);

    /// <summary>
    /// Return list of next blocks
    /// </summary>
    public abstract Block[] GetNext();

    /// <summary>
    /// Changes the order of the block in the array.
    /// </summary>
    public virtual void ChangeOrder(int x, int y)
    {
    }

    /// <summary>
    /// Returned as (x, y) cell indices; (-1, -1) while the block is off the grid.
    /// </summary>
    public Vector2 GetCurrentPosition()
    {
        return new Vector2(current_pos_x, current_pos_y);
    }

    /// <summary>
    /// Places the block at a cell without a drag and without the CanPlace, border or HUD checks. It
    /// runs the same linking steps as a successful drop but skips sibling order, orderIdentifier,
    /// the tutorial and ChangeOrder.
    /// </summary>
    public void ManualPlace(Vector2 cellIndex)
    {
        Vector2 placementPosition = BlockGrid.instance.CellCenterPosition((int)cellIndex.x, (int)cellIndex.y);
        current_pos_x = (int)cellIndex.x;
        current_pos_y = (int)cellIndex.y;

        transform.localPosition = placementPosition;

        Place(current_pos_x, current_pos_y);

        BlockGrid.instance.blockList.Add(this);

        BlockGrid.instance.UpdateGrid();

        // The cell at x-1 is the block above. Its drawn OUT link (BloccoGiallo or BloccoRosso) and
        // this block's IN link (BloccoVerde) are removed first so the stacking replaces them.
        // refreshGrid is false because RecreateLinks runs once at the end.
        if (!BlockGrid.instance.IsEmpty(current_pos_x - 1, current_pos_y))
        {
            Block blockOver = BlockGrid.instance.GetBlock(current_pos_x - 1, current_pos_y);

            if (blockOver is BloccoGiallo || blockOver is BloccoRosso)
            {
                blockOver.DeleteLinks(LinkType.OUT, false);
            }

            if (this is BloccoVerde)
            {
                this.DeleteLinks(LinkType.IN, false);
            }

            blockOver.SetNext(0, this);
        }

        // The cell at x+1 is the block below, handled in mirror: its IN link and this block's OUT
        // link go, then this block points to it.
        if (!BlockGrid.instance.IsEmpty(current_pos_x + 1, current_pos_y))
        {
            Block blockUnder = BlockGrid.instance.GetBlock(current_pos_x + 1, current_pos_y);
            if (blockUnder is BloccoVerde)
            {
                blockUnder.DeleteLinks(LinkType.IN, false);
            }

            if (this is BloccoGiallo || this is BloccoRosso)
            {
                this.DeleteLinks(LinkType.OUT, false);
            }

            SetNext(0, blockUnder);
        }

        LinkManager.RecreateLinks();

        UpdateLinksSlots();
    }

    public override void BeginDrag(PointerEventData eventData)
    {
        // Any link being drawn is dropped before the drag starts, even when the drag is then
        // refused.
        LinkManager.Discard();

        if (BlockGrid.instance == null)
        {
            return;
        }

        Debug.Log("OnBeginDrag");

        if (s_current_block != null)
        {
            return;
        }

        s_current_block = this;

        // Unhooks this block from the block above it, since it is leaving that cell.
        if (!BlockGrid.instance.IsEmpty(current_pos_x - 1, current_pos_y)) //ground is not empty
        {
            BlockGrid.instance.GetBlock(current_pos_x - 1, current_pos_y).SetNext(0, null);
        }

        if (current_pos_x != -1 && current_pos_y != -1)
        {
            BlockGrid.instance.ResetCell(current_pos_x, current_pos_y);
        }

        // Removing from blockList here and adding back at the drop keeps each block in the list
        // once.
        BlockGrid.instance.blockList.Remove(this);

        startDragPosition = transform.localPosition;

        // Blocks named "tmp" get no ghost copy; the drop either keeps or destroys them.
        if (gameObject.name != "tmp")
        {
            cloned = Block.Instantiate(this.gameObject) as GameObject;
            cloned.transform.SetParent(gameObject.transform.parent);
            cloned.transform.position = gameObject.transform.position;
            cloned.transform.localScale = gameObject.transform.localScale;

            // Putting the dragged block right after the copy keeps it drawn on top of the ghost.
            transform.SetSiblingIndex(cloned.transform.GetSiblingIndex() + 1);

            RawImage[] r_images = cloned.GetComponentsInChildren<RawImage>();
            foreach (RawImage r_image in r_images)
            {
                Color c = r_image.color;
                c.a = 0.5f;

                r_image.color = c;
            }
        }

        base.BeginDrag(eventData);

        // Read after base.BeginDrag, so any reparenting done there is what the drop restores.
        lastValidParent = transform.parent;
        if (s_support_drag_parent != null)
        {
            transform.SetParent(s_support_drag_parent);
        }

        // Pinch zoom is off for the length of a drag and turned back on in EndDrag.
        PinchZoom.ZoomEnabled(false);
    }

    public override void EndDrag(PointerEventData eventData)
    {
        // A drag that BeginDrag refused leaves the other drag alone: this block goes back to its
        // cell, a palette spawn goes.
        if (s_current_block != this)
        {
            if (gameObject.name == "tmp")
            {
                Destroy(gameObject);
            }
            else
            {
                transform.localPosition = BlockGrid.instance.CellCenterPosition(current_pos_x, current_pos_y);
            }
            return;
        }

        PinchZoom.ZoomEnabled(true);

        // Restoring the parent before base.EndDrag and the coroutine means the cell under the
        // pointer is worked out in the block's normal space.
        transform.SetParent(lastValidParent);

        base.EndDrag(eventData);

        // The drop itself is handled one frame-end later.
        StartCoroutine(EndDragR(eventData));
    }

    /// <summary>
    /// Finishes a drop. It restores full opacity and removes the ghost. If the pointer cell is
    /// inside the border, outside the HUD, accepted by CanPlace and the drag was not marked
    /// invalid, the block is placed there. Otherwise an error popup opens and the block returns to
    /// its start cell, or is destroyed if it is a "tmp" spawn.
    /// </summary>
    IEnumerator EndDragR(PointerEventData eventData)
    {
        yield return new WaitForEndOfFrame();

        Debug.Log("OnEndDrag");

        RawImage img = GetComponent<RawImage>();
        Color c = img.color;
        c.a = 1;
        img.color = c;

        bool outHUD = GUI_TabManager.ValidatePosition(transform.GetComponent<RectTransform>());

        if (cloned != null)
        {
            Destroy(cloned);
            cloned = null;
        }

        bool blockPlaced = true;

        Vector2 cellIndex = BlockGrid.instance.ScreenPositionToCellIndices(eventData.position);
        Vector2 cellCenter = BlockGrid.instance.CellCenterPosition((int)cellIndex.x, (int)cellIndex.y);

        if (BlockGrid.CheckBorder((int)cellIndex.x, (int)cellIndex.y) && outHUD && CanPlace((int)cellIndex.x, (int)cellIndex.y) && !invalidDrag)
        {
            // check lines builder and links
            if (GetNext().Length == 1)
            {
                SetNext(0, null);
            }
            // All of this block's slots are shown again before linking; UpdateLinksSlots hides the
            // used ones afterwards.
            EnableLinksSlot();

            current_pos_x = (int)cellIndex.x;
            current_pos_y = (int)cellIndex.y;

            transform.localPosition = cellCenter;

            Place(current_pos_x, current_pos_y);

            BlockGrid.instance.blockList.Add(this);

            BlockGrid.instance.UpdateGrid();

            if (!BlockGrid.instance.IsEmpty(current_pos_x - 1, current_pos_y))
            {
                Block blockOver = BlockGrid.instance.GetBlock(current_pos_x - 1, current_pos_y);

                if (blockOver is BloccoGiallo || blockOver is BloccoRosso)
                {
                    blockOver.DeleteLinks(LinkType.OUT, false);
                }

                if (this is BloccoVerde)
                {
                    this.DeleteLinks(LinkType.IN, false);
                }
                blockOver.SetNext(0, this);
            }

            if (!BlockGrid.instance.IsEmpty(current_pos_x + 1, current_pos_y))
            {
                Block blockUnder = BlockGrid.instance.GetBlock(current_pos_x + 1, current_pos_y);
                if (blockUnder is BloccoVerde)
                {
                    blockUnder.DeleteLinks(LinkType.IN, false);
                }

                if (this is BloccoGiallo || this is BloccoRosso)
                {
                    this.DeleteLinks(LinkType.OUT, false);
                }
                SetNext(0, blockUnder);
            }

            LinkManager.RecreateLinks();

            GraphicBlock graphicBlock = transform.GetComponent<GraphicBlock>();
            if (graphicBlock != null)
            {
                graphicBlock.SetState(StateGraphicBlock.CONFIG);
            }

            //order management
            if (GetComponent<BloccoRosso>() != null || GetComponent<BloccoBlu_SX>() != null)
            {
                transform.SetSiblingIndex(transform.parent.childCount - 1);
            }
            else //place on the second plane
            {
                transform.SetSiblingIndex(1);
            }

            orderIdentifier = BlockGrid.globalIndex++;


            blockPlaced = TutorialManager.BlockPlaced(this, cellIndex);

            if (blockPlaced)
            {
                // Random.Range with ints excludes the upper bound, so the clip is
                // "Build_Special_01" or "Build_Special_02".
                TORDAZA.Sounds.PlayClip("Build_Special_0" + UnityEngine.Random.Range(1, 3), false);
            }
        }
        else
        {
            SystemPopup.OpenSimplePopUp("$412$ERRORE", "$419$Inserisci il blocco in una posizione valida.", TutorialManager.CallbackPopup);

            if (gameObject.name == "tmp")
            {
                Destroy(gameObject);
            }
            else
            {
                // current_pos_x and current_pos_y were only changed on success, so they still name
                // the start cell here.
                transform.localPosition = startDragPosition;

                Place(current_pos_x, current_pos_y);

                BlockGrid.instance.blockList.Add(this);

                BlockGrid.instance.UpdateGrid();

                // BeginDrag took this block from the block above; it is back under it.
                if (!BlockGrid.instance.IsEmpty(current_pos_x - 1, current_pos_y))
                {
                    BlockGrid.instance.GetBlock(current_pos_x - 1, current_pos_y).SetNext(0, this);
                }
            }
        }

        // Also true after a rejected drop, so the drag lock is released in both branches unless
        // the tutorial refuses the placement.
        if (blockPlaced)
        {
            s_current_block = null;
            UpdateLinksSlots();
            ChangeOrder(current_pos_x, current_pos_y);
        }
    }

    //disable all links that match LinkType
    private void DisableLinkSlots(Block bl, LinkType LinkType, bool disable)
    {
        if (bl is BloccoStart) return;

        LinkSlot[] slots = bl.GetComponentsInChildren<LinkSlot>();

        foreach (LinkSlot slot in slots)
        {
            if (slot.linkType == LinkType)
            {
                slot.Linked(disable);
            }
        }
    }

    public virtual void EnableLinksSlot()
    {
        LinkSlot[] slots = transform.GetComponentsInChildren<LinkSlot>();

        foreach (LinkSlot slot in slots)
        {
            slot.Linked(false);
        }
    }

    /// <summary>
    /// Walks every block on the grid except BloccoBlu_SX. Non-main BloccoVerde blocks lose their IN
    /// links and have their IN slots hidden. Each OUT slot is then hidden when the block already
    /// has a first next block, and shown when it has none.
    /// </summary>
    public virtual void UpdateLinksSlots()
    {
        foreach (Block bl in BlockGrid.instance.blockList)
        {
            if (bl is BloccoBlu_SX) continue;

            //check and disable maingreen IN links 
            //and check not maingreen IN links, delete
            BloccoVerde bv = bl as BloccoVerde;
            if (bv != null && !bv.isMain)
            {
                bv.DeleteLinks(LinkType.IN);
                DisableLinkSlots(bv, LinkType.IN, true);
            }

            //check and disable links if the block has child
            LinkSlot[] slots = bl.GetComponentsInChildren<LinkSlot>();

            foreach (LinkSlot slot in slots)
            {
                if (slot.linkType == LinkType.OUT)
                {
                    slot.Linked(bl.GetNext()[0] != null);
                }
            }
        }
    }

    /// <summary>
    /// Removes every active link touching this block's slots of type t, or all slots for BOTH. For
    /// each removed pair, any OUT end whose block has a one-entry next array gets that entry
    /// cleared. Both ends of each pair are then shown, so the earlier Linked(true) stays only on
    /// slots that had no link. The grid and lines are refreshed only when refreshGrid is true and
    /// at least one link went.
    /// </summary>
    public virtual void DeleteLinks(LinkType t = LinkType.BOTH, bool refreshGrid = true, bool forceNotLinked = false)
    {
        bool linkRemoved = false;

        LinkSlot[] bLinkSlots = transform.GetComponentsInChildren<LinkSlot>();

        foreach (LinkSlot s in bLinkSlots)
        {
            if (t != LinkType.BOTH && t != s.linkType)
                continue;

            if (forceNotLinked)
            {
                s.Linked(false);
            }
            else
            {
                s.Linked(true);
            }

            // Keys are gathered first because removing from activeLinks while its Keys are
            // enumerated would throw.
            List<LinkSlot> keysToRemove = new List<LinkSlot>();

            //search in & outs
            foreach (LinkSlot key in LinkManager.activeLinks.Keys)
            {
                if (key == s)
                {
                    keysToRemove.Add(key);
                }

                if (LinkManager.activeLinks[key] == s)
                {
                    keysToRemove.Add(key);
                }
            }

            foreach (LinkSlot key in keysToRemove)
            {
                if (t == LinkType.BOTH || t == s.linkType)
                {
                    if (key.parentBlock.GetNext().Length == 1 && key.linkType == LinkType.OUT)
                    {
                        key.parentBlock.SetNext(0, null);
                    }
                    if (LinkManager.activeLinks[key].parentBlock.GetNext().Length == 1 && LinkManager.activeLinks[key].linkType == LinkType.OUT)
                    {
                        LinkManager.activeLinks[key].parentBlock.SetNext(0, null);
                    }

                    key.Linked(false);
                    LinkManager.activeLinks[key].Linked(false);
                    LinkManager.activeLinks.Remove(key);
                    linkRemoved = true;
                }
            }
        }

        if (refreshGrid && linkRemoved)
        {
            BlockGrid.instance.UpdateGrid();
            LinkManager.RecreateLinks();
        }
    }

    /// <summary>
    /// Like DeleteLinks with BOTH but leaves next pointers alone. It also drops the ghost copy and
    /// frees the cell. Unity destroys the object at the end of the frame, and it is already out of
    /// blockList when UpdateGrid runs.
    /// </summary>
    public virtual void Delete()
    {
        BlockGrid.instance.blockList.Remove(this);

        LinkSlot[] bLinkSlots = transform.GetComponentsInChildren<LinkSlot>();

        foreach (LinkSlot s in bLinkSlots)
        {
            List<LinkSlot> keysToRemove = new List<LinkSlot>();

            //search in & outs
            foreach (LinkSlot key in LinkManager.activeLinks.Keys)
            {
                if (key == s)
                {
                    keysToRemove.Add(key);
                }

                if (LinkManager.activeLinks[key] == s)
                {
                    keysToRemove.Add(key);
                }
            }

            foreach (LinkSlot key in keysToRemove)
            {
                key.Linked(false);
                LinkManager.activeLinks[key].Linked(false);
                LinkManager.activeLinks.Remove(key);
            }
        }

        if (cloned != null)
        {
            Destroy(cloned);
            cloned = null;
        }

        if (current_pos_x != -1 && current_pos_y != -1)
        {
            BlockGrid.instance.ResetCell(current_pos_x, current_pos_y);
        }

        Destroy(gameObject);

        BlockGrid.instance.UpdateGrid();
        LinkManager.RecreateLinks();
    }

    /// <summary>
    /// Lets a new drag start after a drop the tutorial did not accept.
    /// </summary>
    public static void ReleaseCurrentBlock()
    {
        s_current_block = null;
    }

    /// <summary>
    /// Shows the highlight material in place of the texture, keeping the texture for Deactivate.
    /// </summary>
    public virtual void Activate()
    {
        RawImage r_image = GetComponent<RawImage>();
        r_image.material = HighlightedMaterial;

        originalTexture = r_image.texture;
        r_image.texture = null;
    }

    public virtual void Deactivate()
    {
        RawImage r_image = GetComponent<RawImage>();
        r_image.material = null;

        // Nothing is restored when no texture was saved, for example when Activate ran on an image
        // with no texture.
        if (originalTexture != null)
        {
            r_image.texture = originalTexture;
        }
    }

    /// <summary>
    /// Does nothing unless the grid is in delete mode.
    /// </summary>
    public void ClickDelete()
    {
        if (BlockGrid.instance.deleting)
        {
            Delete();
        }
    }
}
