/*
 * Runs a grid A* search on a singleton. SetupGrid supplies or sizes the PathTile grid. SearchPath
 * expands from start toward end, stores g (steps from start), h (Manhattan distance to end) and f
 * in each reached tile, and fills the open and closed lists. DrawPath then walks back from the end
 * tile to the start using those g values. DrawPath reads the tiles, lists and endpoints left by
 * the last SearchPath, so it must follow one. Endpoint tiles flagged _walkableLimit are made
 * walkable only for the length of each call, and the grid dimensions are static fields.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PathFinder {

	//Singleton instance
	private static PathFinder s_path = new PathFinder();
	
	public PathTile[,] _grid;
	public static int grid_width = 0;
	public static int grid_height = 0;
	private Vector2 _start_tile;
	private Vector2 _end_tile;
	private Vector2 _current_tile;
	private List<Vector2> _closed_list = new List<Vector2>();
	private List<Vector2> _open_list = new List<Vector2>();

    public static PathFinder singleton()
    {
        return s_path;
    }

    // ACCESSOR
    public List<Vector2> closed_list
    {
        get{return _closed_list;}
    }
    public List<Vector2> open_list
    {
        get { return _open_list; }
    }
    // END

	public void SetupGrid(PathTile[,] grid) {
		_grid = grid;
		grid_width = grid.GetLength(0);
		grid_height = grid.GetLength(1);
	}

	public void SetupGrid(DynamicGrid dg, Vector2 sub){
		// An array is allocated only when none exists yet, so a later call with other dimensions
		// keeps the old one. A new array's elements start null and must be filled before
		// SearchPath calls Reset on them.
		if (_grid == null) {
			grid_width = ((int)dg._grid_dimension.x * (int)sub.x);
			grid_height = ((int)dg._grid_dimension.y * (int)sub.y);
			_grid = new PathTile[grid_width, grid_height];
		}
	}

	public bool SearchPath(Vector2 start,Vector2 end) {

		_start_tile = start;
		_end_tile = end;

		// Clears every tile's search values from the previous run.
		for (int x = 0 ; x < grid_width ; x++) {
			for (int y = 0 ; y < grid_height ; y++) {
				_grid[x,y].Reset();
			}
		}

		// Lets _walkableLimit endpoints count as walkable during the search. Every return path
		// below calls ResetLimitWalkable to undo this.
		SetLimitWalkable();
		bool success = false;

		if (!_grid[(int)_start_tile.x,(int)_start_tile.y]._walkable) {
			Debug.Log ("The Start tile is not walkable");
			ResetLimitWalkable();
			return success;
		}

		if (!_grid[(int)_end_tile.x,(int)_end_tile.y]._walkable) {
			Debug.Log ("The End tile is not walkable");
			ResetLimitWalkable();
			return success;
		}

		_open_list.Clear ();
		_closed_list.Clear ();
		_open_list.Add (_start_tile);
		_current_tile = new Vector2(-1,-1);

		//endless loop control
        int safe_exit = 0;

		// Stops when the open list empties, meaning no path, or after 5000 expansions. On a very
		// large grid the search can therefore end with success false even when a path exists.
		while (_open_list.Count > 0 && safe_exit < 5000) {
            safe_exit++;
            
            // Picks the open tile with the lowest f. On ties the later list entry wins, because
            // the comparison uses <=.
            _current_tile = GetTileWithLowestTotal (_open_list);
			if (_current_tile.x == _end_tile.x && _current_tile.y == _end_tile.y) {
				success = true;
				break;
				// path found
			}

			//remove the current tile from the openList and add to cloedList
			_open_list.Remove(_current_tile);
			_closed_list.Add(_current_tile);

				
				//update the current tile's search value then add to openlist
				List<Vector2> adjacentTiles = GetAdjacentTiles (_current_tile);
				// A neighbour is scored only when first discovered. A shorter route found later
				// does not lower its g.
				foreach(Vector2 adjacentTile in adjacentTiles){

					//the adjacent tile is either off grid or not walkable
					if(adjacentTile == -Vector2.one){
						continue;				               	 
					}

					//skip this ajacent tile if it is already processed
					if(!_open_list.Contains(adjacentTile) && !_closed_list.Contains(adjacentTile )){
						// add to the opened list
						_open_list.Add (adjacentTile);

						// search path
						PathTile tile = _grid[(int)adjacentTile.x,(int)adjacentTile.y];
						// For example, a tile reached from a tile with g 3 gets g 4. Adding h, its
						// Manhattan distance to the end, gives the f that orders the open list.
						tile._g = _grid[(int)_current_tile.x,(int)_current_tile.y]._g + 1;
						tile._h = GetTraversalCost(adjacentTile);
						tile._f = tile._g + tile._h;
					}
				}
		}

		ResetLimitWalkable();

		return success;
	}

	/// <summary>
	/// Rebuilds the route from the end tile, so the returned list runs end first and start last.
	/// Each step moves to a neighbour the search reached whose g is positive, not above the current
	/// g, and not already in the path.
	/// </summary>
	public List<Vector2> DrawPath() {
		SetLimitWalkable();
		bool success = false;
		Vector2 step = _end_tile;

		List<Vector2> path = new List<Vector2>();
		path.Add(step);

		int safetyExit = 0;
        int index = 0;

		while (success == false) { 

            List<Vector2> adjacent = GetAdjacentTiles(step);

			safetyExit ++;

            int indexAd = 0;

			//choose first direction
            if (index >= 0 && index < adjacent.Count) {
                // First retries the neighbour at the stored index. The index starts at 0, which is
                // top, and is updated by the scan below.
                Vector2 ad = adjacent[index];
                if (ad != -Vector2.one)
                {
                    if (_closed_list.Contains(ad) || _open_list.Contains(ad))
                    {
                        if (!path.Contains(ad) && _grid[(int)ad.x, (int)ad.y]._g <= _grid[(int)step.x, (int)step.y]._g && _grid[(int)ad.x, (int)ad.y]._g > 0)
                        {
                            step = ad;
                            path.Add(ad);
                            continue;

                        }
                    }
                }

            }

			// Full scan: reaching the start tile ends the walk. Otherwise the first qualifying
			// neighbour becomes the next step.
			foreach (Vector2 ad in adjacent) {

                if (ad == -Vector2.one) {
                    continue;
                }

				if (ad.x == _start_tile.x && ad.y == _start_tile.y) {
					//add check key
					success = true;
					path.Add(ad);
					break;
				}else if ( _closed_list.Contains(ad) || _open_list.Contains(ad)) {
					if (!path.Contains(ad) && _grid[(int)ad.x,(int)ad.y]._g <= _grid[(int)step.x,(int)step.y]._g && _grid[(int)ad.x,(int)ad.y]._g > 0) {
						step = ad;
						path.Add(ad);
                        index = indexAd;
                        break;
					}
				}

                indexAd++;
			}

			// Gives up after 150 steps and returns the partial path.
			if (safetyExit > 150) {
				success = true;
				Debug.Log("Salvagente");
			}
		}

		ResetLimitWalkable();
		return path;

	}


	/// <summary>
	/// Only tiles flagged _walkableLimit are changed, so ordinary blocked tiles stay blocked.
	/// </summary>
	private void SetLimitWalkable() {
		if (_grid [(int)_start_tile.x, (int)_start_tile.y]._walkableLimit) {
			_grid [(int)_start_tile.x, (int)_start_tile.y]._walkable = true;
		}

		if (_grid [(int)_end_tile.x, (int)_end_tile.y]._walkableLimit) {
			_grid [(int)_end_tile.x, (int)_end_tile.y]._walkable = true;
		}
	}

	private void ResetLimitWalkable() {
		if (_grid [(int)_start_tile.x, (int)_start_tile.y]._walkableLimit) {
			_grid [(int)_start_tile.x, (int)_start_tile.y]._walkable = false;
		}
		
		if (_grid [(int)_end_tile.x, (int)_end_tile.y]._walkableLimit) {
			_grid [(int)_end_tile.x, (int)_end_tile.y]._walkable = false;
		}
	}

	/// <summary>
	/// Out-of-range positions are ignored, because GetTile returns null for them. Making a tile
	/// unwalkable also clears _walkableLimit, so the endpoint override in SearchPath no longer
	/// applies to it.
	/// </summary>
	public void SetWalkable(Vector2 v2, bool walkable) {        

		PathTile pt = GetTile (v2);
		if (pt == null)
						return;
		pt._walkable = walkable;

		if (!walkable) {
			pt._walkableLimit = false;
		}
	}
    /// <summary>
    /// Behaves exactly like SetWalkable. It never sets _walkableLimit.
    /// </summary>
    public void SetLimitWalkable(Vector2 v2, bool walkable)
    {

        SetWalkable(v2, walkable);
    }

	/// <summary>
	/// Leaves the _walkableLimit flags untouched.
	/// </summary>
	public void SetAllWalkable(bool walkable){
		foreach (PathTile pt in _grid) {
			pt._walkable = walkable;
		}
	}

	/// <summary>
	/// Returns (-1,-1) for an empty list.
	/// </summary>
	public Vector2 GetTileWithLowestTotal( List<Vector2> p_list ) {
		Vector2 v2 = new Vector2 (-1, -1);		
		int lowest = int.MaxValue;
		
		foreach (Vector2 item in p_list) {	
			if (_grid [(int)item.x, (int)item.y]._f <= lowest)	{
				lowest = _grid [(int)item.x, (int)item.y]._f;
				v2 = new Vector2 ((int)item.x, (int)item.y);
			}
		}			
		
		return v2;
	}

	public PathTile GetTile(Vector2 v2){
		PathTile pt = null;
		// Checks bounds against the static grid size before indexing.
		if (v2.x >= 0 && v2.x < grid_width && v2.y >=0 && v2.y < grid_height) {
			pt = _grid [(int)v2.x, (int)v2.y];
		
		}
		return pt;
	}

	/// <summary>
	/// Always returns four entries in the order top, bottom, right, left. Off-grid or unwalkable
	/// neighbours are replaced by -Vector2.one, so callers can rely on each position.
	/// </summary>
	public List<Vector2> GetAdjacentTiles(Vector2 currentTile) {
		List <Vector2> adjacents = new List<Vector2> ();

		//top
		Vector2 ad = new Vector2 (currentTile.x, currentTile.y + 1);
		if (ad.y < grid_height && _grid[(int)ad.x,(int)ad.y]._walkable ){
			adjacents.Add(ad);
		}else {
			adjacents.Add(-Vector2.one);
		}

		//bottom
		ad = new Vector2 (currentTile.x, currentTile.y - 1);
		if (ad.y >= 0 && _grid[(int)ad.x,(int)ad.y]._walkable ){
			adjacents.Add(ad);
		}else {
			adjacents.Add(-Vector2.one);
		}

		//right
		ad = new Vector2 (currentTile.x+1, currentTile.y);
		if (ad.x < grid_width && _grid[(int)ad.x,(int)ad.y]._walkable ){
			adjacents.Add(ad);
		}else {
			adjacents.Add(-Vector2.one);
		}

		//left
		ad = new Vector2 (currentTile.x-1, currentTile.y);
		if (ad.x >= 0 && _grid[(int)ad.x,(int)ad.y]._walkable ){
			adjacents.Add(ad);
		}else {
			adjacents.Add(-Vector2.one);
		}

		return adjacents;
	}

	/// <summary>
	/// Manhattan distance from a tile to the end tile. From (2,5) to an end of (6,3) this gives 4 +
	/// 2 = 6.
	/// </summary>
	internal int GetTraversalCost(Vector2 location) {
		
		//Hack Lib: NOW use manhattan distance
		int dx = (int)Mathf.Abs(_end_tile.x - location.x);
		int dy = (int)Mathf.Abs(_end_tile.y - location.y);
		
		return dx+dy;
	}

}
