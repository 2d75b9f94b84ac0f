/*
 * Debug driver for the PathFinder on the DynamicGrid. S clears the slot colours, searches from
 * (0,4) to (12,6) and tints closed tiles cyan and open tiles blue with their G cost. It then marks
 * the start green with S and the end red with E. D tints the returned path green and draws it.
 */
using System.Collections.Generic;
using UnityEngine;

public class TestPath : MonoBehaviour 
{
	public DynamicGrid dg;

	public TestPath() 
	{
		
	}

	#region -- life cicle --  
	void Start () 
	{
		
	}
	
	void Update () 
	{
		if (Input.GetKeyDown(KeyCode.Q))
		{
		}

		if (Input.GetKeyDown(KeyCode.A))
		{
		}

		if (Input.GetKeyDown(KeyCode.S))
		{
			DynamicGrid.debugResetColoringGrid();
			Vector2 s = new Vector2(0, 4);
			Vector2 e = new Vector2(12, 6);

			PathFinder.singleton().SearchPath(s, e);


			List<Vector2> closed = PathFinder.singleton().closed_list;
			foreach (Vector2 tl in closed)
			{
				PathTile p = PathFinder.singleton().GetTile(tl);

				GridSlot gs = DynamicGrid.SearchSlot(tl);

				// A tile with no walkable slot at its position is left uncoloured.
				if (gs != null)
					gs.setColorDebug(Color.cyan, p._g.ToString());
			}

			List<Vector2> open = PathFinder.singleton().open_list;
			foreach (Vector2 tl in open)
			{
				PathTile p = PathFinder.singleton().GetTile(tl);
				
				GridSlot gs = DynamicGrid.SearchSlot(tl);
				
				if (gs != null)
					gs.setColorDebug(Color.blue, p._g.ToString());
			}

			GridSlot start = DynamicGrid.SearchSlot(s);
			// Unity's object-to-bool conversion skips positions that have no walkable slot.
			if (start)
				start.setColorDebug(Color.green, "S");

			GridSlot end = DynamicGrid.SearchSlot(e);
			if (end)
				end.setColorDebug(Color.red, "E");

		}

		if (Input.GetKeyDown(KeyCode.D))
		{
			List<Vector2> path = PathFinder.singleton().DrawPath();
			
			foreach (Vector2 tl in path)
			{
				GridSlot gs = DynamicGrid.SearchSlot(tl);
				
				if (gs != null)
					gs.setColorDebug(Color.green, string.Empty);
			}

			DrawPaths.DrawThePath(path);

		}
	}
	#endregion
}
