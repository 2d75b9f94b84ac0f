using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The diverter: one entry, several exits, each followed by the block linked to it. Nothing may
/// touch its exits.
/// </summary>
public class BloccoBlu_SX : Block
{
    public override bool CanPlace(int x, int y) { return BlockCells.CanPlace(this, x, y, BlockCells.LEFT, 0); }
    public override void Place(int x, int y) { BlockCells.Place(this, x, y, BlockCells.LEFT, 0); }
    public override uint GetBlockType() { return BlockCells.BLUE; }
    public override void UpdatePathGrid() { BlockCells.UpdatePathGrid(this); }

    // The exits are read from the links when asked.
    public override void SetNext(int index, Block nextBlock) { }
    public override void LinkCreated(LinkSlot IN, LinkSlot OUT) { }

    /// <summary>
    /// One entry per shown exit, top to bottom (at least two): the linked block or null.
    /// </summary>
    public override Block[] GetNext()
    {
        if (current_pos_x < 0)
        {
            return new Block[] { null };
        }

        List<Block> next = new List<Block>();
        foreach (Transform t in transform)
        {
            LinkSlot slot = t.GetComponent<LinkSlot>();
            if (slot != null && slot.linkType == LinkType.OUT && t.gameObject.activeSelf)
            {
                next.Add(LinkedTo(slot));
            }
        }

        while (next.Count < 2)
        {
            next.Add(null);
        }
        return next.ToArray();
    }

    static Block LinkedTo(LinkSlot slot)
    {
        foreach (KeyValuePair<LinkSlot, LinkSlot> link in LinkManager.activeLinks)
        {
            if (link.Key == slot)
                return link.Value.parentBlock;
            if (link.Value == slot)
                return link.Key.parentBlock;
        }
        return null;
    }
}
