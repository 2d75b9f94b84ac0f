using UnityEngine;

/// <summary>
/// An action block. Greens side by side run together: the first of the row is the main one and
/// the others are its brothers, read from the grid, never its successors.
/// </summary>
public class BloccoVerde : Block, IStackable
{
    public bool isMain = true;

    Block next;
    IStackable main;

    public override bool CanPlace(int x, int y) { return BlockCells.CanPlace(this, x, y, BlockCells.LEFT, BlockCells.RIGHT); }
    public override void Place(int x, int y) { BlockCells.Place(this, x, y, BlockCells.LEFT, BlockCells.RIGHT); }
    public override uint GetBlockType() { return BlockCells.GREEN; }

    public override void UpdatePathGrid()
    {
        isMain = !(BlockCells.Neighbour(this, -1) is BloccoVerde);
        BlockCells.UpdatePathGrid(this);
    }

    public override void SetNext(int index, Block nextBlock)
    {
        // The green on the right is a brother: it neither becomes the successor nor, when it is
        // dragged away, takes the linked one with it.
        Block right = BlockCells.Neighbour(this, 1);
        if (right is BloccoVerde && (nextBlock == right || (nextBlock == null && s_current_block == right)))
            return;

        next = nextBlock;
    }

    public override void LinkCreated(LinkSlot IN, LinkSlot OUT) { SetNext(0, IN != null ? IN.parentBlock : null); }

    public override Block[] GetNext()
    {
        if (current_pos_x < 0)
        {
            return new Block[] { null };
        }

        Block right = BlockCells.Neighbour(this, 1);
        return new Block[] { right != null && !(right is BloccoVerde) ? right : next };
    }

    public IStackable GetNextStackable()
    {
        return BlockCells.Neighbour(this, 1) as BloccoVerde;
    }

    public void AssignMain(IStackable main)
    {
        this.main = main;
    }

    public IStackable GetMain()
    {
        return main;
    }
}
