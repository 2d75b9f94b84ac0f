/*
 * Renders a grid path as UI line segments. For each point it instantiates a line_rect prefab under
 * the registered instance's transform, places it at the slot position from DynamicGrid, and
 * stretches it toward the next point. Start registers the instance in s_current, so DrawThePath
 * must not be called before Start has run. Each call first destroys every existing child, which
 * replaces the previous drawing.
 */
using UnityEngine;
using System.Collections.Generic;

public class DrawPaths : MonoBehaviour {

	public Canvas canvas;
	public static DrawPaths s_current;

	// Use this for initialization
	void Start () {
		s_current = this;
	}

	public static void DrawThePath( List<Vector2> path) {		
		
		// remove path viejo
		int child_count = s_current.transform.childCount;
		// Walks the children from last to first. Destroy is deferred to the end of the frame, so
		// the count read above stays valid while the loop runs.
		for (int i = child_count - 1 ; i >= 0 ; i--) {			  
			Destroy(s_current.transform.GetChild(i).gameObject);	
		}		
		// add path sul visore

			for (int i = 0 ; i < path.Count ; i++) {  

				Vector2 new_pos = DynamicGrid.GetPositionSlot(path[i]);
				GameObject line = Instantiate(Resources.Load("line_rect", typeof(GameObject))) as GameObject;
				line.transform.SetParent(s_current.transform);
				line.transform.localScale = Vector3.one;
				line.transform.position = new_pos;

				// The last point has no next point to stretch toward, so its line keeps the
				// prefab's own size.
				if (i != path.Count-1) {

					Vector2 next_pos = DynamicGrid.GetPositionSlot(path[i+1]);

					RectTransform rectTr = line.transform.GetComponent<RectTransform>();
					Vector2 sizeRect = rectTr.sizeDelta;

					float thickness = 6.0f;

					// Only vertical or horizontal neighbours are sized. The length is the screen
					// distance divided by the canvas scale factor, so a 120 px gap at scale 2
					// gives 60 canvas units. When the next point is lower or further left, the
					// line is moved onto it, so each segment starts at its lower or left end.
					if (new_pos.x == next_pos.x) {
						sizeRect = new Vector2(thickness, Mathf.Abs(new_pos.y-next_pos.y) / s_current.canvas.scaleFactor);

						if (next_pos.y < new_pos.y) {
							line.transform.position = next_pos;
						}

					}else if (next_pos.y == new_pos.y){
						sizeRect = new Vector2(Mathf.Abs(next_pos.x-new_pos.x) / s_current.canvas.scaleFactor, thickness);

						if (next_pos.x < new_pos.x) {
							line.transform.position = next_pos;
						}
					}else {
						// diagonale
						Debug.Log ("DIAGONALE");
					}

					rectTr.sizeDelta = sizeRect;
				}


			}
			
		
	}

	
	// Update is called once per frame
	void Update () {
	
	}
}
