/*
 * A start block. Its left mask is 0, which accepts no kind, so a block on its left stops
 * placement. Its successor is the block on its right, else the linked one.
 */
using UnityEngine;

/// <summary>
/// The program's entry: one exit, nothing on its left.
/// </summary>
public class BloccoStart : Block
{
    Block next;

    public override bool CanPlace(int x, int y) { return BlockCells.CanPlace(this, x, y, 0, BlockCells.RIGHT); }
    public override void Place(int x, int y) { BlockCells.Place(this, x, y, 0, BlockCells.RIGHT); }
    public override uint GetBlockType() { return BlockCells.START; }
    public override void UpdatePathGrid() { BlockCells.UpdatePathGrid(this); }
    public override void SetNext(int index, Block nextBlock) { next = nextBlock; }
    public override void LinkCreated(LinkSlot IN, LinkSlot OUT) { SetNext(0, IN != null ? IN.parentBlock : null); }
    public override Block[] GetNext() { return BlockCells.SingleNext(this, next); }
}
