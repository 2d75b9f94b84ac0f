/*
 * Builds a UI grid of slot prefabs, sized from the GridLayoutGroup cell size and spacing, and
 * mirrors it into a PathTile matrix for the PathFinder. Awake publishes the instance in s_current,
 * which every static method reads, and Start builds the grid. UpdateGrid later marks a slot
 * walkable only while it holds no child object. The search helpers map grid positions to walkable
 * slots.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class DynamicGrid : MonoBehaviour 
{
	public static DynamicGrid s_current;

	public Vector2 _grid_dimension;

	private List<GridSlot> _list_slots;

	#region -- life cicle --  
	void Awake() 
	{
		s_current = this;
	}

	void Start() 
	{
		CreateGrid();
	}
	#endregion

	public void CreateGrid() 
	{
		transform.parent.localScale = Vector3.one;

		if (_list_slots == null)
			_list_slots = new List<GridSlot>();
		else
			_list_slots.Clear();

		GridLayoutGroup glg = transform.GetComponent<GridLayoutGroup>();
		Vector2 csize = glg.cellSize;
		Vector2 spc = glg.spacing;
		// The total size is the cells plus the gaps between them; e.g. cell 100x100, spacing 10
		// and dimension 3x2 give 3*100+2*10 = 320 by 2*100+1*10 = 210.
		Vector2 grid_size = new Vector2( (csize.x * _grid_dimension.x) + (spc.x * (_grid_dimension.x-1)), (csize.y * _grid_dimension.y) + (spc.y * (_grid_dimension.y-1)));
		transform.GetComponent<RectTransform>().sizeDelta = grid_size;
		transform.parent.GetComponent<RectTransform>().sizeDelta = grid_size;

		int child_count = transform.childCount;
		
		// Unity destroys objects at the end of the frame, so the old slots still count as children
		// until then.
		for (int i = child_count-1; i >= 0; i--)
		{
			Destroy(transform.GetChild(i).gameObject);
		}

		for (int y = 0; y < _grid_dimension.y; y++)
		{
			for (int x = 0; x < _grid_dimension.x; x++)
			{
				string n = "slot_" + x + "_" + y;

				GameObject go = Instantiate(Resources.Load("slot_grid", typeof(GameObject))) as GameObject;
				go.transform.SetParent(transform);
				go.transform.position = Vector3.zero;
				go.transform.localScale = Vector3.one;
				go.name = n;

				// A prefab instance without a GridSlot stays in the hierarchy but gets no list
				// entry and no path tile.
				GridSlot gs = go.GetComponent<GridSlot>();

				if (gs != null)
				{
					gs.Setup(x,y);
					_list_slots.Add(gs);
				}
			}
		}

		GeneratePathTile();
	}

	public void GeneratePathTile() // generate path grid per pathfinder alg
	{
		Vector2 vec = Vector2.one;

		int dimx = (int)_grid_dimension.x * (int)vec.x;
		int dimy = (int)_grid_dimension.y * (int)vec.y;
		PathTile[,] path_matrix = new PathTile[dimx, dimy];

		foreach(GridSlot gs in _list_slots)
		{
			PathTile pt = new PathTile(gs.position, true);
			// Tiles are indexed [X, Y] from Setup and keyed by the slot's position; vec is (1,1),
			// so the matrix has the grid's dimensions.
			path_matrix[gs.X, gs.Y] = pt;
		}

		PathFinder.singleton().SetupGrid(path_matrix);
	}

	public static void UpdateGrid() 
	{
		foreach(GridSlot gs in s_current._list_slots)
		{
			PathFinder.singleton().SetWalkable(gs.position, gs.transform.childCount <= 0);
		}
	}

	public static void debugResetColoringGrid()
	{
		foreach(GridSlot gs in s_current._list_slots)
		{
			gs.setColorDebug(new Color(1,1,1,0.5f), string.Empty);
		}
	}

	public void debugColoringGrid(List<Vector2> path)
	{
		foreach(Vector2 pos in path)
		{
			GridSlot gs = SearchSlot(pos);
			
			gs.setColorDebug(Color.magenta, string.Empty);
		}
	}

	public static GridSlot SearchSlot(Vector2 pos) 
	{
		foreach(GridSlot gs in s_current._list_slots)
		{
			if (gs.position == pos && gs.is_walkable)
				return gs;
		}

		return null;
	}

	public static Vector2 GetPositionSlot(Vector2 v2) 
	{
		Vector2 not_found = -Vector2.one;

		GridSlot gs = SearchSlot(v2);
		
		if (gs == null)
			return not_found;

		return new Vector2(gs.transform.position.x, gs.transform.position.y);
	}
}
