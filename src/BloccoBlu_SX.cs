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

    // Each exit's entry as drawn: an exit is followed while that link stands.
    Dictionary<LinkSlot, LinkSlot> drawn = new Dictionary<LinkSlot, LinkSlot>();

    public override void SetNext(int index, Block nextBlock) { }
    public override void LinkCreated(LinkSlot IN, LinkSlot OUT) { drawn[OUT] = IN; }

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

    Block LinkedTo(LinkSlot slot)
    {
        LinkSlot IN;
        if (!drawn.TryGetValue(slot, out IN))
            return null;
        foreach (KeyValuePair<LinkSlot, LinkSlot> link in LinkManager.activeLinks)
        {
            if ((link.Key == slot && link.Value == IN) || (link.Value == slot && link.Key == IN))
                return IN.parentBlock;
        }
        return null;
    }
}
