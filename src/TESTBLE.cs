/*
 * Menu and test screen. It keeps the display awake, starts the BLE connection, shows the control
 * buttons only while the connection is ready, and refreshes the sensor text once per second.
 * Button handlers send direct three-motor commands, and StartActivity builds the chosen Activity
 * subclass and switches scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TESTBLE : MonoBehaviour
{
	public GameObject buttons;
	public Text sensorsValues;

	float time;

	// Use this for initialization
	void Start () {
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		WelnotoRobotBLE.singleton ().initialize (WelnotoRobotBLE.DEVICE_NAME);
	}

	// Update is called once per frame
	void Update ()
	{
		buttons.SetActive(WelnotoRobotBLE.singleton().isConnectionReady());

		// time starts at 0, so the first refresh happens once a second has passed.
		if (Time.time - time >= 1)
		{
			time = Time.time;
			UpdateValuesSensors ();
		}
	}

	public void MotorsAvantiTutta()
	{
		// Unlike Activity, these send all three slots for 2.5 s with slot 2 forward in every move;
		// only the first two entries differ.
		int[] what = new int[]{WelnotoRobotBLE.MOTOR_BACKWARD, WelnotoRobotBLE.MOTOR_FORWARD, WelnotoRobotBLE.MOTOR_FORWARD};
		float[] intensity = new float[]{1,1,1};
		float[] duration = new float[]{2.5f,2.5f,2.5f};
		WelnotoRobotBLE.singleton ().Motors(what, intensity, duration);
	}
	public void MotorsIndietroTutta()
	{
		int[] what = new int[]{WelnotoRobotBLE.MOTOR_FORWARD, WelnotoRobotBLE.MOTOR_BACKWARD, WelnotoRobotBLE.MOTOR_FORWARD};
		float[] intensity = new float[]{1,1,1};
		float[] duration = new float[]{2.5f,2.5f,2.5f};
		WelnotoRobotBLE.singleton ().Motors(what, intensity, duration);
	}
	public void MotorsDestraTutta()
	{
		int[] what = new int[]{WelnotoRobotBLE.MOTOR_BACKWARD, WelnotoRobotBLE.MOTOR_BACKWARD, WelnotoRobotBLE.MOTOR_FORWARD};
		float[] intensity = new float[]{1,1,1};
		float[] duration = new float[]{2.5f,2.5f,2.5f};
		WelnotoRobotBLE.singleton ().Motors(what, intensity, duration);
	}
	public void MotorsSinistraTutta()
	{
		int[] what = new int[]{WelnotoRobotBLE.MOTOR_FORWARD, WelnotoRobotBLE.MOTOR_FORWARD, WelnotoRobotBLE.MOTOR_FORWARD};
		float[] intensity = new float[]{1,1,1};
		float[] duration = new float[]{2.5f,2.5f,2.5f};
		WelnotoRobotBLE.singleton ().Motors(what, intensity, duration);
	}
	public void MotorsStop()
	{
		int[] what = new int[]{WelnotoRobotBLE.MOTOR_BRAKE, WelnotoRobotBLE.MOTOR_BRAKE, WelnotoRobotBLE.MOTOR_BRAKE};
		float[] intensity = new float[]{0,0,0};
		// Zero durations, sent directly rather than through Activity's slot logic.
		float[] duration = new float[]{0f,0f,0f};
		WelnotoRobotBLE.singleton ().Motors(what, intensity, duration);
	}

	public void PlaySound(int idx)
	{
		WelnotoRobotBLE.singleton ().PlaySound (idx, false);
	}

	public void StartActivity(int id)
	{
		GameObject go0 = new GameObject ("ACTIVITY");
		// Resolves the class by name, so ids 1 to 10 map to the Activity classes; Type.GetType
		// returns null for an unknown name.
		System.Type t = System.Type.GetType("Activity"+id);
		go0.AddComponent (t);
		// The new object does not belong to the loaded scene; Activity.Start marks it
		// DontDestroyOnLoad so that EXIT can find it there.
		SceneManager.LoadScene ("ATTIVITA");
	}
	private void UpdateValuesSensors()
	{
		string sen1 = "SENSOR1 " + WelnotoRobotBLE.singleton().RecievedMessageSensorsToString(0) + "\n";
		string sen2 = "SENSOR2 " + WelnotoRobotBLE.singleton().RecievedMessageSensorsToString(1) + "\n";
		string touch = "TOUCH " + WelnotoRobotBLE.singleton().TouchPressed();
		sensorsValues.text = sen1+sen2+touch;
	}
}
