/*
 * Draws an axis-aligned bar between two UI anchor objects listed in _all_position. Pressing over
 * an anchor starts a zero-length bar there. Dragging over other anchors makes the latest one the
 * end point, and releasing keeps the bar only if the end differs from the start. Anchors are found
 * by a GraphicRaycaster hit test at the mouse position.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SquareLine
{
	private List<GameObject> lines = new List<GameObject>();

	private void drawLine(RectTransform a, RectTransform b )
	{
		if (a.localPosition.x != b.localPosition.x)
		{

		}

	}
}

public class RectLine : MonoBehaviour 
{
	public GameObject[] _all_position;

	public Transform _parent_line;

	#region -- life cicle --  
	void Start () 
	{
		line = null;
		_b_draw = false;
	}

	void Update () 
	{
		// The A key removes the bar being drawn and skips the rest of this frame's input handling.
		if (Input.GetKeyDown(KeyCode.A) && line != null)
		{
			Destroy(line);
			return;
		}


		if (_b_draw)
		{
			RectTransform nb = GetTouch_RT();
			
			if (nb != null)
			{
				_b = nb;
				DrawLine();
			}
		}

		if (INPUT.GetTouchDown() && !_b_draw)
		{
			RectTransform nb = GetTouch_RT();

			if (nb != null)
			{
				// inizializza
				_a = _b = nb;
				DrawLine();
				_b_draw = true;
			}
		}

		if (INPUT.GetTouchUp() && _b_draw)
		{
			if (_a == _b)
				Destroy(line);

			// Dropping the reference leaves a kept bar in the scene and makes the next DrawLine
			// instantiate a new one.
			line = null;
			_b_draw = false;
		}
	}
	#endregion

	private GameObject line;

	private RectTransform _a;
	private RectTransform _b;

	private bool _b_draw;

	private void DrawLine() 
	{
		if (line == null)
		{
			line = Instantiate(Resources.Load("line_rect", typeof(GameObject))) as GameObject;
			line.transform.SetParent(_parent_line);
			line.transform.localScale = Vector3.one;
		}

		line.transform.localPosition = _a.localPosition;

		RectTransform rt = line.transform.GetComponent<RectTransform>();
		Vector2 newd = rt.sizeDelta;

		float lthic = 6f;

		// Positions are compared exactly, so the anchors must share x or y, and the bar starts at
		// the lower or left anchor. E.g. a at (100,250) and b at (100,50) give size (6,200) placed
		// at b. Any other pair keeps the old size at a's position.
		if (_b.localPosition.x == _a.localPosition.x )
		{
			newd = new Vector2(lthic, Mathf.Abs(_b.localPosition.y - _a.localPosition.y));

			if (_b.localPosition.y < _a.localPosition.y)
			{
				line.transform.localPosition = _b.localPosition;
			}

		}else if (_b.localPosition.y == _a.localPosition.y )
		{
			newd = new Vector2(Mathf.Abs(_b.localPosition.x - _a.localPosition.x) , lthic);

			if (_b.localPosition.x < _a.localPosition.x)
			{
				line.transform.localPosition = _b.localPosition;
			}

		}else {
			Debug.Log("DIAGONALE");
		}

		rt.sizeDelta = newd;
	}

	private RectTransform GetTouch_RT()
	{
		GraphicRaycaster gr = GetComponent<GraphicRaycaster>();

		PointerEventData ped = new PointerEventData(null);

		ped.position = Input.mousePosition;

		List<RaycastResult> results = new List<RaycastResult>();
		gr.Raycast(ped, results);

		// Loop through every detection...
		for(int i=0;i<results.Count;i++) 
		{
			// Get this result
			GameObject dt = results[i].gameObject;

			if (_all_position.Contains(dt))
			{
				Debug.Log("--> " + i + ") " + dt.name);
				return dt.transform.GetComponent<RectTransform>();
			}
		}

		return null;

	}
}
