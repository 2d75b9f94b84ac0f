using UnityEngine;


/// <summary>
/// Node data for the grid path search, keyed by its grid coordinate in _id.
/// </summary>
public class PathTile
{
	public Vector2 _id = new Vector2();
	public int _g = 0; // Movement cost so far
	public int _h = 0; // remaing distance cost
	public int _f = 0; // totaly cost of g + h
	public bool _walkable = true;
	// LEVEL INITIAL cannot walk on type 0 TILE (walking limit for level 1)
	public bool _walkableLimit;

	public PathTile(Vector2 id, bool walkable = true)
	{
		_id = id;
		_walkable = walkable;
	}

	/// <summary>
	/// Clears only the costs; _id and the walkable flags are kept, so a tile can be reused for a
	/// new search.
	/// </summary>
	public void Reset() // resets G and H and F
	{
		_g = 0;
		_h = 0;
		_f = 0;
	}
}
