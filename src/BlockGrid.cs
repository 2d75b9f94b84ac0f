/*
 * Lays out a fixed grid of cells on a UI RectTransform, records which Block and which four slot
 * compatibility masks each cell holds, and converts between screen points, cell indices and local
 * positions. Awake sizes the rect and its parent, then builds a path grid five times finer than
 * the cells and places the start block. Cells live in one flat row-major array, so every lookup
 * goes through GridToFlatIndex. IsEmpty and GetBlock treat out-of-range cells as empty, while the
 * other cell methods expect coordinates inside the grid.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class BlockGrid : MonoBehaviour {

	public int num_cells_x = 10;
	public int num_cells_y = 10;
	public int cell_size = 100;
	/// <summary>
	/// Each cell is split into 5 by 5 path tiles, so a 10 by 10 grid gives a 50 by 50 path grid.
	/// </summary>
	public readonly static int SUB_GRID_SIZE = 5;

	public ScrollRect gridRect;
	public bool deleting;

	[Space(5)]
	public GameObject startPrefab;

	public static BlockGrid instance;
	/// <summary>
	/// PlaceStartBlock resets this, so the start block takes 0 and the next block takes 1.
	/// </summary>
	public static int globalIndex;

	BlockGridCell[] cells;
	RectTransform rectTransform;

	public int sizeX, sizeY;
	float Offset_tile_Y;


	void Awake() {
		if (instance == null)
			instance = this;

		sizeX = num_cells_x * cell_size;
		sizeY = num_cells_y * cell_size;
		Offset_tile_Y = 3 * cell_size;

		cells = new BlockGridCell[num_cells_x * num_cells_y];
		for (int i = 0; i < cells.Length; i++) {
			cells[i] = new BlockGridCell();
		}

		rectTransform =  GetComponent<RectTransform>();
		rectTransform.sizeDelta = new Vector2(sizeX, sizeY);

        // The parent gets the same size, so the scroll content matches the grid exactly.
        rectTransform.parent.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(rectTransform.sizeDelta.x, rectTransform.sizeDelta.y);

		GetComponent<RawImage>().material.SetFloat("_SizeX", num_cells_x);
		GetComponent<RawImage>().material.SetFloat("_SizeY", num_cells_y);

		GeneratePathTile();
	}

	public void GeneratePathTile() {

		int sizeX = num_cells_x * SUB_GRID_SIZE;
		int sizeY = num_cells_y * SUB_GRID_SIZE;

		PathTile[,] tiles = new PathTile[sizeX, sizeY];

		for (int x = 0; x < sizeX; x++) {
			for (int y = 0; y < sizeY; y++) {
                tiles[x, y] = new PathTile(new Vector2(x, y), true);
			}
		}

		// The start block is placed only after the path grid exists.
		PathFinder.singleton().SetupGrid(tiles);

        PlaceStartBlock();
    }

    /// <summary>
    /// This makes sure that the Start block is instantiated and the nodes in the right position
    /// </summary>
    public void PlaceStartBlock(){

        globalIndex = 0;
        GameObject tmp_go = Instantiate(startPrefab, transform);

        tmp_go.transform.localScale = new Vector3(0.4f, 0.4f, 1);

        BloccoStart tmp_bloccoStart = tmp_go.GetComponent<BloccoStart>();
        tmp_bloccoStart.ManualPlace(new Vector2(0, 3));
        tmp_bloccoStart.orderIdentifier = globalIndex++;

    }

	public List<Block> blockList = new List<Block>();

	public void UpdateGrid() {
		// Every tile is first made walkable, then each listed block re-applies its own state, so a
		// block missing from blockList no longer affects the path grid.
		PathFinder.singleton().SetAllWalkable(true);

		foreach (Block b in blockList) {
			b.UpdatePathGrid();
		}
	}

	public int GridToFlatIndex(int x, int y) {
		// Row-major: with 10 columns, cell (3, 2) maps to 2 * 10 + 3 = 23, and FlatToGridIndex(23)
		// gives back (3, 2).
		return y * num_cells_x + x;
	}

	public Vector2 FlatToGridIndex(int i) {
		return new Vector2(i % num_cells_x, i / num_cells_x);
	}

	public Vector2 ScreenPositionToCellIndices(Vector2 screenPos) {

		Vector2 lp;
		RectTransformUtility.ScreenPointToLocalPointInRectangle(
			rectTransform,
			screenPos,
			null,
			out lp);

		// Moves the origin from the rect centre to its top-left corner and flips y so rows grow
		// downward; local (-450, 420) becomes (50, 80), which is cell (0, 0).
		lp.x += sizeX * 0.5f;
		lp.y = -lp.y + sizeY * 0.5f;

		// The int cast truncates toward zero, so a point less than one cell outside the left or
		// top edge (x = -50 gives -0.5) still maps to index 0.
		int x = (int) (lp.x / cell_size);
		int y = (int) (lp.y / cell_size);

		return new Vector2(x, y);

	}

	public Vector2 ScreenPositionToSubCellIndices(Vector2 screenPos) {

		Vector2 lp;
		RectTransformUtility.ScreenPointToLocalPointInRectangle(
			rectTransform,
			screenPos,
			null,
			out lp);

        lp.x += sizeX * 0.5f;
        lp.y = -lp.y + sizeY * 0.5f;

		// Integer division gives 100 / 5 = 20 units per sub-cell, so 1000 units yield the same 50
		// sub-cells per axis as the path grid.
		int x = (int) (lp.x / (cell_size / SUB_GRID_SIZE));
		int y = (int) (lp.y / (cell_size / SUB_GRID_SIZE));

		return new Vector2(x, y);

	}

	public Vector2 CellCenterPosition(int x, int y) {

		Vector2 pos = new Vector2();

		// Inverse of the screen mapping, taken at the cell centre: cell (0, 0) gives (-450, 450).
		pos.x = cell_size * x + cell_size * 0.5f - sizeX * 0.5f;
		pos.y = (cell_size * y + cell_size * 0.5f) * -1 + sizeY * 0.5f;
        
		return pos;
	}



	public void SetCellSlots(int x, int y, Slot left, Slot right, Slot top, Slot bottom) {
		int i = GridToFlatIndex(x, y);
		cells[i].slots[(int) SLOT_DIRECTION.left] = left;
        cells[i].slots[(int)SLOT_DIRECTION.right] = right;
        cells[i].slots[(int)SLOT_DIRECTION.top] = top;
        cells[i].slots[(int)SLOT_DIRECTION.bottom] = bottom;
	}

	public bool IsEmpty(int x, int y) {
		// x is checked on its own because the flat index wraps: with 10 columns, (10, 0) gives
		// index 10, which is cell (0, 1).
		int i = GridToFlatIndex(x, y);

		// A cell outside the grid counts as empty.
		if (x < 0 || x >= num_cells_x || i < 0 || i >= cells.Length)
			return true;
		else 
			return (cells[i].block == null);
	}

	public void AssignBlockToCell(int x, int y, Block block) {
		int i = GridToFlatIndex(x, y);
		cells[i].block = block;
	}

	public uint GetCompatibilityMask(int x, int y, SLOT_DIRECTION direction) {
		int i = GridToFlatIndex(x, y);

		// An index past the end returns a fixed value instead of reading the array.
		if (i >= cells.Length)
			return 100;

		return cells[i].slots[(int) direction].compatibilityMask;
	}

	public Block GetBlock(int x, int y) {
		int i = GridToFlatIndex(x, y);

		if (x < 0 || x >= num_cells_x || i >= cells.Length || i < 0)
			return null;

		return cells[i].block;
	}

	public void ResetCell(int x, int y) {
		int i = GridToFlatIndex(x, y);
		cells[i].Reset();
	}

	public void ClickCallback(BaseEventData data) {
		mouseClickPosition = Input.mousePosition;
	}

	public void EndClickCallback(BaseEventData data) {
		// A release within 50 pixels of the press counts as a tap: LinkManager.Discard runs and
		// the event is marked used.
		if ((mouseClickPosition - Input.mousePosition).magnitude < 50f) {
			LinkManager.Discard();
			data.Use();
		}
	}

    public void ClearAll() {
        // Always deletes the first entry, so the loop only ends if Delete removes that block from
        // blockList.
        while(blockList.Count>0){
            blockList[0].Delete();
        }
    }

	Vector3 mouseClickPosition;
	void OnDestroy() {
		ClearAll();
	}

    public static bool CheckBorder(int x, int y){
		bool allowed = true;

        // The bottom three rows refuse blocks: with 10 rows, y 7 to 9.
        if ( y >= instance.num_cells_y - 3)
            allowed = false;

		return allowed;
    }

}

/// <summary>
/// Each slot starts with mask uint.MaxValue, meaning all bits are set, and Reset restores that.
/// </summary>
public class BlockGridCell {
	public Slot[] slots;
	public Block block;

	public BlockGridCell() {
		slots = new Slot[4];
		for (int i = 0; i < 4; i++) {
			slots[i] = new Slot(uint.MaxValue);
		}
	}

	public void Reset() {
		for (int i = 0; i < 4; i++) {
			slots[i].compatibilityMask = uint.MaxValue;
		}
		block = null;
	}
}
