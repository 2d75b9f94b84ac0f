using UnityEngine;

/// <summary>
/// What the grid blocks share: their type bits, the check and record of their cell, and the path
/// tiles their cell closes to the lines.
/// </summary>
public static class BlockCells
{
    public const uint START = 1;
    public const uint GREEN = 2;
    public const uint YELLOW = 4;
    public const uint RED = 8;
    public const uint BLUE = 16;

    // A block may touch, on its left, a kind with a single exit that it takes over, and on its
    // right a kind with an entry.
    public const uint LEFT = START | GREEN | YELLOW | RED;
    public const uint RIGHT = GREEN | YELLOW | RED | BLUE;

    // An OUT slot links to a kind with an entry, an IN slot to a kind with an exit.
    public const uint OUT_SLOT = RIGHT;
    public const uint IN_SLOT = LEFT | BLUE;

    static bool Inside(int x, int y)
    {
        return x >= 0 && y >= 0 && x < BlockGrid.instance.num_cells_x && y < BlockGrid.instance.num_cells_y;
    }

    /// <summary>
    /// The placed block dx cells to the right (left when negative), or null.
    /// </summary>
    public static Block Neighbour(Block b, int dx)
    {
        Vector2 cell = b.GetCurrentPosition();
        int x = (int)cell.x + dx;
        int y = (int)cell.y;
        if (cell.x < 0 || !Inside(x, y))
            return null;
        return BlockGrid.instance.GetBlock(x, y);
    }

    static bool Accepts(uint mask, Block b)
    {
        return (mask & b.GetBlockType()) == b.GetBlockType();
    }

    public static bool CanPlace(Block b, int x, int y, uint left, uint right)
    {
        BlockGrid grid = BlockGrid.instance;
        if (!Inside(x, y) || !grid.IsEmpty(x, y))
            return false;

        if (Inside(x - 1, y) && !grid.IsEmpty(x - 1, y))
        {
            if (!Accepts(left, grid.GetBlock(x - 1, y)) || !Accepts(grid.GetCompatibilityMask(x - 1, y, SLOT_DIRECTION.right), b))
                return false;
        }

        if (Inside(x + 1, y) && !grid.IsEmpty(x + 1, y))
        {
            if (!Accepts(right, grid.GetBlock(x + 1, y)) || !Accepts(grid.GetCompatibilityMask(x + 1, y, SLOT_DIRECTION.left), b))
                return false;
        }
        return true;
    }

    public static void Place(Block b, int x, int y, uint left, uint right)
    {
        BlockGrid.instance.AssignBlockToCell(x, y, b);
        BlockGrid.instance.SetCellSlots(x, y, new Slot(left), new Slot(right), new Slot(uint.MaxValue), new Slot(uint.MaxValue));
        // Out of the palette the block is named after its kind and cell.
        b.name = b.prefabName + "_" + x + "_" + y;
    }

    /// <summary>
    /// A placed block closes the tiles of its cell; its slot tiles open only for a search.
    /// </summary>
    public static void UpdatePathGrid(Block b)
    {
        Vector2 cell = b.GetCurrentPosition();
        if (cell.x < 0 || cell.y < 0)
            return;

        int size = BlockGrid.SUB_GRID_SIZE;
        PathFinder pf = PathFinder.singleton();
        for (int i = 0; i < size; i++)
        {
            for (int j = 0; j < size; j++)
            {
                pf.SetWalkable(cell * size + new Vector2(i, j), false);
            }
        }

        foreach (Transform t in b.transform)
        {
            LinkSlot slot = t.GetComponent<LinkSlot>();
            if (slot != null && t.gameObject.activeSelf)
            {
                PathTile tile = pf.GetTile(cell * size + slot.localPosition);
                if (tile != null)
                    tile._walkableLimit = true;
            }
        }
    }

    /// <summary>
    /// The successor of a single-exit block: the block on its right, else the linked one.
    /// </summary>
    public static Block[] SingleNext(Block b, Block next)
    {
        if (b.GetCurrentPosition().x < 0)
            return new Block[] { null };

        Block right = Neighbour(b, 1);
        return new Block[] { right != null ? right : next };
    }
}
