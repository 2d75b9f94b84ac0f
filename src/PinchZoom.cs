using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Two-finger pinch changes the canvas scale factor, with the scroll view paused during the
/// gesture.
/// </summary>
public class PinchZoom : MonoBehaviour 
{

	public Canvas canvas;
	public float zoomSpeed;


	ScrollRect scroll;
	float scaleFactor;

	private static bool scrollEnabled;
	private static bool zoomEnabled;
	
	#region -- life cicle --  
	void Start ()
	{
		scroll = GetComponent<ScrollRect>();
		scaleFactor = canvas.scaleFactor;

		scrollEnabled = true;
		zoomEnabled = true;

	}

	public static void ScrollEnabled(bool e) 
	{
		scrollEnabled = e;
	}

	public static void ZoomEnabled(bool e) 
	{
		zoomEnabled = e;
	}

	void Update () 
	{
		scroll.enabled = scrollEnabled;

		// Zoom needs both flags; turning scroll off also turns zoom off.
		if (Input.touchCount == 2 && scrollEnabled && zoomEnabled)
		{
			scroll.enabled = false;
			
			Touch a = Input.GetTouch(0);
			Touch b = Input.GetTouch(1);
			
			//  find the position in the previous frame of each touch.
			Vector2 aLast = (a.position - a.deltaPosition);
			Vector2 bLast = (b.position - b.deltaPosition);
			
			// find the magnitude of the vector (the distance) between the touches in EACH case.
			float distanceOld = (aLast - bLast).magnitude;
			float distanceNow = (a.position - b.position).magnitude;
			
			// Positive when the fingers move closer, which shrinks the scale.
			float diff = distanceOld - distanceNow;
			canvas.scaleFactor -= diff * zoomSpeed * Screen.width/1024; // 1024 is reference resolution so far.
		}
		
		// Bounded to 65% through 160% of the scale at Start, applied every frame whether touching
		// or not.
		canvas.scaleFactor = Mathf.Clamp(canvas.scaleFactor, scaleFactor * 0.65f, scaleFactor * 1.6f);  // 1.6f is a bit arbitrary. High sensitive devices would like more deviceDensity
	}
	#endregion
}
