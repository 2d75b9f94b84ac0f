/*
 * Node of a step-by-step path search over GridSlots, driven through the SearchParameters
 * singleton. A node's G and H are Manhattan distances from the search's start and to its end.
 * Expanding a node gathers its open walkable neighbours, picks one as the active child and puts
 * the others on the shared open list. A node with no usable neighbour is locked together with its
 * ancestors, and the search jumps to the cheapest open node. Each state change recolours the
 * node's slot.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class NodePath 
{
	#region properties
	public GridSlot slot
	{
		get { return _slot; }
	}

	public int G { get; private set; }

	public int H { get; private set; }

	public int F { get { return G + H; } }

	public NodePath active_child 
	{
		get { return _active_child; }
	}

	public Vector2 position 
	{
		get { return _slot.position; }
	}

	public NodeState _state { get; set; }

	#endregion

	private NodePath _parent_node;
	private GridSlot _slot;
	private List<NodePath> _childs_node;
	private NodePath _active_child;
	private DirectionMove _dir_move;

	/// <summary>
	/// Neighbour offsets in the order down, right, up, left; GenerateNodeChilds casts the index to
	/// DirectionMove to record the step taken.
	/// </summary>
	private static Vector2[] s_direction = new Vector2[] {new Vector2(0f, -1f), new Vector2(1f, 0f), new Vector2(0f, 1f), new Vector2(-1f, 0f)};
	// -------- process -----------
	public NodePath(GridSlot gs, NodePath p_parent = null)
	{
		_slot = gs;
		_parent_node = p_parent;

		_state = NodeState.OPEN;

		if (p_parent == null)
		{
			SetState(NodeState.START);
			_dir_move = DirectionMove.NONE;
		}

		GetNodeCost();
	}

	private void GetNodeCost() 
	{
		// G is the grid distance from the start location, not an accumulated path length; e.g.
		// start (0,4), slot (2,5) and end (12,6) give G 3, H 11 and F 14.
		G = GetTraversalCost( SearchParameters.singleton().start_location.position, _slot.position);

		H = GetTraversalCost( _slot.position, SearchParameters.singleton().end_location.position);
	}

	internal static int GetTraversalCost( Vector2 location, Vector2 otherLocation )
	{
		int deltaX = (int)Mathf.Abs( otherLocation.x - location.x );
		int deltaY = (int)Mathf.Abs( otherLocation.y - location.y );
		return deltaX + deltaY;
	}

	public void GenerateNodeChilds() 
	{
		if (_childs_node == null)
			_childs_node = new List<NodePath>();
		else
			_childs_node.Clear();

		for(int i = 0; i < 4; i++) 
		{
			Vector2 pos = _slot.position + s_direction[i];
			
			GridSlot gs = DynamicGrid.SearchSlot(pos);

			NodePath np = null;
			
			if (gs != null)
			{
				np = SearchParameters.singleton().SearchNode(gs);
				
				// A node the search already knows is reused, so each position has one node; only
				// OPEN nodes become children, so analysed, locked and path nodes are skipped.
				if (np == null)
					np = new NodePath(DynamicGrid.SearchSlot(pos), this);

				if (np._state == NodeState.OPEN)
				{
					np._dir_move = (DirectionMove)i;
					_childs_node.Add(np);
				}
			}
		}
		RefreshChild();
	}

	public void DrawParentPath(NodeState ns) 
	{
		// Walks back until the START node, or past the root, which has no parent.
		for (NodePath np = _parent_node; np != null && np._state != NodeState.START; np = np._parent_node)
			np.SetState(ns);
	}

	public bool CheckNode(GridSlot gs) 
	{
		return gs.position == this.position;
	}

	public void ForcePath() 
	{
		_parent_node._active_child = this;
		
		DrawParentPath(NodeState.PATH);
	}

	public void RefreshChild() 
	{
		if (_childs_node.Count <= 0)
		{
			SetState(NodeState.LOCKED);
			DrawParentPath(NodeState.LOCKED);

			SearchParameters.singleton().AddLockedList(this);
			SearchParameters.singleton().setFirstOpenNode();
		}
		else
		{
			_childs_node = (from p in _childs_node orderby p.F ascending select p).ToList();
			
			// The children are sorted by F, so lowestH is the H of the cheapest child. The scan
			// prefers a child with that H that moves in this node's direction; otherwise index 0
			// stays selected. Example: this node moves right and the sorted children are up (F 14,
			// H 10) and right (F 14, H 10), so right is chosen.
			int lowestH = _childs_node[0].H;

			int selInd = 0;
			
			for (int i = 0; i < _childs_node.Count; i++)
			{
				NodePath np = _childs_node[i];
				np._parent_node = this;
				
				if (np.H == lowestH && np._dir_move == this._dir_move)
				{
					selInd = i;
					break;
				}
			}
			
			for (int j = 0; j < _childs_node.Count; j++)
			{
				if (j == selInd)
				{
					_active_child = _childs_node[j];
				}
				else
				{
					SearchParameters.singleton().AddOpenList(_childs_node[j]);
					_childs_node[j].SetState(NodeState.ANALIZED);
				}
			}
			SearchParameters.singleton().DebugLastPath(_active_child);
			_active_child._slot.setColorDebug(new Color(198 / 255f, 238 / 255f, 218 / 255f), string.Empty);
		}
	}

	public void SetPath() 
	{
		SetState(NodeState.PATH);

		if (SearchParameters.singleton().CheckIsGoal(this))
			SetState(NodeState.END);
		else
			GenerateNodeChilds();
	}

	public void SetOpen() 
	{
		SetState(NodeState.OPEN);
	}

	public void SetState(NodeState ns) 
	{
		_state = ns;
		DebugColoring();
	}

	public void DebugColoring() 
	{
		Color c = new Color(1, 1, 1, 100 / 255f);

		switch (_state)
		{
			case NodeState.START:
				c = Color.green;
			break;
			case NodeState.END:
				c = Color.red;
			break;
			case NodeState.PATH :
				c = Color.cyan;
			break;
			case NodeState.ANALIZED:
				c = Color.blue;
			break;
			case NodeState.LOCKED:
				c = Color.grey;
			break;
		}

		_slot.setColorDebug(c, string.Empty);
	}
}
