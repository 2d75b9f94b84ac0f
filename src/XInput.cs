using UnityEngine;

public class TOUCH
{
	public TouchPhase phase;
	public Vector2 position;
}

//XInput needs to be initialized BEFORE EVERYTHING ELSE
[ScriptOrder(-90)]
public class INPUT : MonoBehaviour 
{
	/// <summary>
	/// May rewrite or block the raw touch and mouse state; returning false skips gesture updates
	/// this frame.
	/// </summary>
	public delegate bool InputValidationDelegate(ref TOUCH[] touches, ref int touchCount, ref Vector2 mousePos, ref TouchPhase mouseClickPhase);
	public static InputValidationDelegate InputValidationFunction = null;

	//Used to "lock" the input in a particular state. No input will be updated regardless of what the <InputValidatonDelegate> return.
	//Mostly used to stop <XInput> from updating when simulating keyboard/mouse inputs in cutscenes!
	public static bool LOCK_INPUT = false;

	private static INPUT instance = null;
	private static int MAX_NUM_TOUCHES = 8;
	
	private TOUCH[] touches = new TOUCH[MAX_NUM_TOUCHES];
	private int touchCount = 0;
	private Vector2 oldTouchPos0 = new Vector2(0,0);
	private Vector2 oldTouchPos1 = new Vector2(0,0);
	private Vector2 oldTouchPos2 = new Vector2(0,0);
	private Vector2 dragValue = new Vector2(0,0);
	private float pinchValue = 1;
	private Vector2 offsetTouchPosition;
	
	//mouse support just to make editor work lol
	private Vector2 mousePosition = Vector2.zero;
	/// <summary>
	/// UpdateMouseInput is never called, so the mouse state stays at these defaults unless the
	/// validation function changes it.
	/// </summary>
	private TouchPhase mouseClickPhase = TouchPhase.Canceled;
	
	/// <summary>
	/// The first instance wins; later ones remove only this component.
	/// </summary>
	void Start()
	{
		//only one instance of XInput!
		if (instance != null)
		{
			Destroy(this);
			return;
		}
		
		instance = this;
		
		offsetTouchPosition = Vector2.zero;
		
		// Slots are allocated once; touches past the 8th in a frame are left out.
		for( int i = 0;  i < MAX_NUM_TOUCHES; i++ )
		{
			touches[i] = new TOUCH();
		}
	}
	
	
	void Update()
	{
		//reset Touch status
		foreach( TOUCH t in touches)
		{
			// Canceled marks an unused slot; MousePosition relies on this to skip slots.
			t.phase = TouchPhase.Canceled;
		}
						
		touchCount = Mathf.Min(Input.touchCount, MAX_NUM_TOUCHES);
		for (int i = 0; i < touchCount; i++) 
		{
			Touch t = Input.GetTouch(i);
			touches[i].position = t.position;
			touches[i].phase = t.phase;
		}
		
		// The validation function runs even while LOCK_INPUT is set.
		if (ValidateInput() && !LOCK_INPUT)
			UpdateInput();
	}
	
	private bool ValidateInput()
	{
		if (InputValidationFunction != null)
		{
			return InputValidationFunction(ref touches, ref touchCount, ref mousePosition, ref mouseClickPhase);
		}
		
		return true;
	}
	
	private void UpdateMouseInput()
	{
		mousePosition = Input.mousePosition;
		mouseClickPhase = TouchPhase.Canceled;
		if (Input.GetMouseButtonDown(0))
		{
			mouseClickPhase = TouchPhase.Began;
		}
		if (Input.GetMouseButton(0) && !Input.GetMouseButtonDown(0))
		{
			mouseClickPhase = TouchPhase.Moved;
		}
		if (Input.GetMouseButtonUp(0))
		{
			mouseClickPhase = TouchPhase.Ended;
		}
	}
	
	private void UpdateInput()
	{
		//single touch stuff
		if (touchCount >= 1)
		{
			TOUCH touch = touches[0];

			switch(touch.phase)
			{
				case TouchPhase.Began:
					oldTouchPos0 = touch.position;
					break;
				// Drag is the movement since the previous Moved frame, in pixels.
				case TouchPhase.Moved:		
					//get the position variation
					Vector2 posVariation = touch.position - oldTouchPos0;
					dragValue = posVariation;
					
					//setup old position
					oldTouchPos0 = touch.position;
					break;
				// Drag keeps its last value during Stationary frames and clears only on Ended.
				case TouchPhase.Ended:
					dragValue = Vector2.zero;
					break;
				case TouchPhase.Canceled:
					break;
			}

		}
		
		//double touch stuff.
		if (touchCount == 2)
		{
			TOUCH touch0 = touches[0];
			TOUCH touch1 = touches[1];

			//if the first finger has something wrong, reset everything
			if (touch0.phase == TouchPhase.Ended || touch0.phase == TouchPhase.Canceled)
			{
				pinchValue = 1;
			}
			else
			{
				switch(touch1.phase)
				{
					case TouchPhase.Began:
						oldTouchPos1 = touch0.position;
						oldTouchPos2 = touch1.position;
						break;
					// A still second finger with a still first finger rebases the reference
					// positions so the next pinch starts from here.
					case TouchPhase.Stationary:
						//the finger order isn't the same between frames, or a finger is not moving
						if (touch0.phase != TouchPhase.Moved)
						{
							oldTouchPos1 = touch0.position;
							oldTouchPos2 = touch1.position;
							
							pinchValue = 1;
						}
						else
						{
							UpdatePinch(touch0, touch1);
						}
						break;
					case TouchPhase.Moved:
						UpdatePinch(touch0, touch1);
						break;
				}
			}
		}
	}
	
	/// <summary>
	/// Calculates the pinch gesture -1 means pinch in, + 1 means pinch out
	/// </summary>
	private void UpdatePinch(TOUCH touch0, TOUCH touch1)
	{
		Vector2 pos0 = touch0.position;
		Vector2 pos1 = touch1.position;
		Vector2 vpsNew = pos1 - pos0;					
		Vector2 vpsOld = oldTouchPos2 - oldTouchPos1;

		// Per axis, both fingers moving the same way is a pan, not a pinch, and gives neutral 1.
		Vector2 preventPinch = new Vector2(pos0.x - oldTouchPos1.x, pos1.x - oldTouchPos2.x);
		Vector2 preventPinch2 = new Vector2(pos0.y - oldTouchPos1.y, pos1.y -oldTouchPos2.y);
		
		if (preventPinch.x*preventPinch.y > 0 || preventPinch2.x*preventPinch2.y > 0)
		{
			pinchValue = 1;
		}
		else
		{
			float vNew = vpsNew.magnitude;
			float vOld = vpsOld.magnitude;
			// Ratio of new to old finger spacing: 200 px now against 100 px before gives 2.
			// Fingers that started at the same point give a zero divisor.
			pinchValue = vNew/vOld;
		}
						
		//setup old positions
		oldTouchPos1 = touch0.position;
		oldTouchPos2 = touch1.position;
	}
	
	public static int TouchCount()
	{
		return instance.touchCount;
	}
	
	/// <summary>
	/// Averages all active touches; with none the result is zero plus the offset.
	/// </summary>
	public static Vector2 MousePosition()
	{	
		Vector2 posMouse = Vector3.zero;
		int count = 0;
		for (int i = 0; i <instance.touches.Length; i++)
		{
			if (instance.touches[i].phase != TouchPhase.Canceled)
			{
				count++;
				posMouse += instance.touches[i].position;
			}
		}

		if (count > 0)
		{
			posMouse = posMouse / count;
		}

		//apply offset to touch
		return posMouse + instance.offsetTouchPosition;
	}
	
	public static Vector2 MousePositionWithoutOffset()
	{
		return MousePosition() - INPUT.GetOffsetTouch();
	}
	
	public static void SetOffsetTouch(Vector2 offsetTouch)
	{
		instance.offsetTouchPosition = offsetTouch;
	}
	
	public static Vector2 GetOffsetTouch()
	{
		return instance.offsetTouchPosition;
	}
	
	public static float GetPinchValue()
	{
		return instance.pinchValue;
	}
	
	public static Vector2 GetDragValue()
	{
		return instance.dragValue;
	}
	
	/// <summary>
	/// Index must be below 8.
	/// </summary>
	public static TOUCH GetTouch(int i)
	{
		return instance.touches[i];
	}
	
	public static Vector2 GetTouchPosition(int i)
	{
		return instance.touches[i].position + instance.offsetTouchPosition;
	}
	
	public static bool GetTouchUp()
	{
		return instance.touches[0].phase == TouchPhase.Ended;
	}
	
	public static bool GetTouchDown()
	{
		return instance.touches[0].phase == TouchPhase.Began;
	}
	
	public static bool IsTouching()
	{
		return instance.touchCount > 0;
	}
	
	public static void SetValidationFunction(InputValidationDelegate func)
	{
		InputValidationFunction = func;
	}
	
}
