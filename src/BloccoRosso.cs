/*
 * A red grid block with the same left and right rules as yellow. Its successor is the block on its
 * right, else the block at the far end of the last link from its exit.
 */
using UnityEngine;

/// <summary>
/// The join (demux): several entries, one exit.
/// </summary>
public class BloccoRosso : Block
{
    /// <summary>
    /// Cleared when the link is created with no IN slot.
    /// </summary>
    Block next;

    public override bool CanPlace(int x, int y) { return BlockCells.CanPlace(this, x, y, BlockCells.LEFT, BlockCells.RIGHT); }
    public override void Place(int x, int y) { BlockCells.Place(this, x, y, BlockCells.LEFT, BlockCells.RIGHT); }
    public override uint GetBlockType() { return BlockCells.RED; }
    public override void UpdatePathGrid() { BlockCells.UpdatePathGrid(this); }
    public override void SetNext(int index, Block nextBlock) { next = nextBlock; }
    public override void LinkCreated(LinkSlot IN, LinkSlot OUT) { SetNext(0, IN != null ? IN.parentBlock : null); }
    public override Block[] GetNext() { return BlockCells.SingleNext(this, next); }
}
