/*
 * Shows one motor's last state and power. SetValueMotor stores them, and each frame Update tints
 * the image green for forward, red for backward and white otherwise, then prints the power.
 */
using UnityEngine;

using UnityEngine.UI;

public class singleDebugMotors : MonoBehaviour 
{
	public Image img_value;
	public Text txt_value;

	private int _actual_state;
	private float _actual_power;
	#region -- life cicle --  
	void Start ()
	{
		_actual_state = WelnotoRobotBLE.MOTOR_BRAKE;
		_actual_power = 0;
	}

	public void SetValueMotor(int p_state, float p_power) 
	{
		_actual_power = p_power;
		_actual_state = p_state;
	}
	

	void Update () 
	{
		Color c = Color.white;

		if (_actual_state == WelnotoRobotBLE.MOTOR_FORWARD)
		{
			c = Color.green;
		}else if (_actual_state == WelnotoRobotBLE.MOTOR_BACKWARD)
		{
			c = Color.red;
		}

		img_value.color = c;
		txt_value.text = _actual_power.ToString();
	}
	#endregion
}
