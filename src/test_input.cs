/*
 * Lets the pointer draw straight UILineRenderer lines. A press instantiates a line_custom prefab
 * under parent_line with both points at the pointer. While the press is held, each frame moves the
 * second point, and release detaches the line so the next press starts a new one. Positions are
 * divided by the canvas scale factor to turn screen pixels into canvas units.
 */
using UnityEngine;


using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class test_input : MonoBehaviour 
{
	public Text _debug_txt;

	public Transform parent_line;

	private bool _b_draw;
	private UILineRenderer actual_line;

	#region -- life cicle -- 
	void Start () 
	{
		_b_draw = false;
	}

	void Update () 
	{
		if (_b_draw)
		{
			_debug_txt.text = "DRAW";
			updateEndLine(INPUT.MousePosition());
		}else{
			_debug_txt.text = string.Empty;
		}

		if (INPUT.GetTouchDown() && !_b_draw)
		{
			_b_draw = true;
			addNewLine(INPUT.MousePosition());
		}

		if (INPUT.GetTouchUp() && _b_draw)
		{
			closeLine();
			_b_draw = false;
		}

		// This overwrites the text set above, so the label always shows the pointer position.
		_debug_txt.text = string.Empty + INPUT.MousePosition();
	}

	#endregion

	private void addNewLine(Vector2 pos) 
	{
		GameObject go = Instantiate(Resources.Load("line_custom", typeof(GameObject))) as GameObject;
		go.transform.SetParent(parent_line);
		go.transform.position = Vector3.zero;
		go.transform.localScale = Vector3.one;
		
		UILineRenderer ulr = go.GetComponent<UILineRenderer>();

		float scalef = 1/GetComponentInParent<Canvas>().scaleFactor;
		pos *= scalef;
		ulr.Points[0] = pos;
		ulr.Points[1] = pos;

		actual_line = ulr;
	}

	private void updateEndLine(Vector2 pos) 
	{
		if (actual_line != null)
		{
			float scalef = 1/GetComponentInParent<Canvas>().scaleFactor;
			pos *= scalef;

			Vector3 anch = actual_line.transform.position;
			// The end point is stored relative to the line's transform position; e.g. an anchor at
			// (200,100) and a scaled pointer at (350,180) give (150,80).
			actual_line.Points[1] = new Vector2(pos.x - anch.x, pos.y - anch.y);

			Canvas.ForceUpdateCanvases();
		}
	}


	private void closeLine() 
	{
		actual_line = null;
	}
}
