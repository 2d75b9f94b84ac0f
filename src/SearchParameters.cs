/*
 * Singleton state for the NodePath search: the start and end slots, the open and locked node
 * lists, the root node and the node the next step will expand. SetupParameters with positions
 * resolves walkable slots and starts the search at once. AvanzaStepbyStep then advances one node
 * per call. Nodes use SearchNode to reuse existing nodes and setFirstOpenNode to back off from
 * dead ends.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SearchParameters 
{
	public GridSlot start_location { get; set;}
	public GridSlot end_location { get; set;}

	public DynamicGrid map { get; set; }

	private List<NodePath> _open_nodes;
	private List<NodePath> _locked_nodes;

	private NodePath _start_node;
	private NodePath _end_node;
	public NodePath _last_path;

	#region singleton --- default
	private static SearchParameters s_search = new SearchParameters();

	public static SearchParameters singleton()  
	{
		return s_search;
	}
	#endregion

	#region -- process --
	public SearchParameters() { }

	/// <summary>
	/// Unlike the position overload, this one only stores the values; SearchPath must be called
	/// separately.
	/// </summary>
	public void SetupParameters(GridSlot startLocation, GridSlot endLocation, DynamicGrid map) 
	{
		// start execute process
		start_location = startLocation;
		end_location = endLocation;
		this.map = map;
	}

	public void SetupParameters(Vector2 start, Vector2 end, DynamicGrid map) 
	{
		// start execute process
		start_location = DynamicGrid.SearchSlot(start);
		end_location = DynamicGrid.SearchSlot(end);
		this.map = map;

		SearchPath();
	}

	public void SearchPath() 
	{
		_start_node = null;
		_open_nodes = _locked_nodes = null;

		// The root's constructor reads the start and end positions, so both slots must be set;
		// expanding the root picks the first active child.
		_start_node = new NodePath(start_location);

		_start_node.GenerateNodeChilds();

		DebugColoring();
	}

	public void DebugColoring() 
	{
		_start_node.DebugColoring();
	}

	public bool CheckIsGoal(NodePath np) 
	{
		if (np.slot.position == end_location.position)
			return true;

		return false;
	}

	public void AddLockedList(NodePath np) 
	{
		if (_locked_nodes == null)
			_locked_nodes = new List<NodePath>();

		_locked_nodes.Add(np);
	}

	public void AddOpenList(NodePath np) 
	{
		if (_open_nodes == null)
			_open_nodes = new List<NodePath>();

		_open_nodes.Add(np);
	}

	public NodePath SearchNode(GridSlot gs) 
	{
		// Looks along the active-child chain from the root first, then the open list, then the
		// locked list, and returns the first node at that position.
		for (NodePath np = _start_node; np != null; np = np.active_child)
		{
			if (np.CheckNode(gs))
				return np;
		}

		if (_open_nodes != null)
		{
			foreach(NodePath np in _open_nodes)
			{
				if (np.CheckNode(gs))
					return np;
			}
		}

		if (_locked_nodes != null)
		{
			foreach(NodePath np in _locked_nodes)
			{
				if (np.CheckNode(gs))
					return np;
			}
		}

		return null;
	}

	/// <summary>
	/// Picks the cheapest open node as the next branch and reopens the rest; with no open node left
	/// the search ends.
	/// </summary>
	public void setFirstOpenNode() 
	{
		if (_open_nodes == null || _open_nodes.Count == 0)
		{
			_last_path = null;
			return;
		}

		_open_nodes = (from p in _open_nodes orderby p.F ascending select p).ToList();

		_last_path = _open_nodes[0];
		
		_open_nodes.RemoveAt(0);

		// The remaining nodes go back to OPEN so GenerateNodeChilds can adopt them as children
		// again.
		foreach (NodePath np in _open_nodes)
			np.SetOpen();

		_last_path.ForcePath();
	}

	public void DebugLastPath(NodePath np)
	{
		_last_path = np;
	}

	public void AvanzaStepbyStep()  
	{
		if (_last_path != null)
			_last_path.SetPath();
	}
	#endregion
}
