/*
 * Drives the robot's three motors and reads its infrared and touch sensors through the
 * WelnotoRobotBLE singleton. Realtime calls fill a static three-slot command array and send it
 * immediately with a 2.5 s duration. Block calls store per-instance commands that Update counts
 * down and resends in steps of at most 0.1 s. RealtimeMode disables the component, which stops
 * that countdown. Sensor notifications fill an 8-entry ring buffer whose trimmed averages feed the
 * IR checks. Awake must have run, because the static block and sensor methods dereference the
 * instance.
 */
using UnityEngine;




public class RobotControllerBLE : MonoBehaviour {

	/// <summary>
	/// what holds a WelnotoRobotBLE motor mode, intensity runs from 0 to 1, and duration is in
	/// seconds.
	/// </summary>
	protected struct MotorCommand {
        public int what;
        public float intensity;
        public float duration;
    }

	/// <summary>
	/// Assigned in Awake; before that, block, StartScheme and IR calls throw
	/// NullReferenceException.
	/// </summary>
	private static RobotControllerBLE instance;

	public static float CLUSTER_VALUE = 1.0f;

	/// <summary>
	/// Intensity given to one drive motor during diagonal moves while the other stays at 1.
	/// </summary>
	public static float TURN_VALUE = 0.65f;

	public static float SPEED_LOW = 0.7f;

    /// <summary>
    /// Slots 0 and 1 are drive motors and slot 2 is the PINZA motor. Each realtime call resends all
    /// three, so untouched slots repeat their last values.
    /// </summary>
    static private MotorCommand[] realtimeCommand = new MotorCommand[3];

    /// <summary>
    /// Block-mode commands; their durations are decremented each frame.
    /// </summary>
    private MotorCommand[] command = new MotorCommand[3];

    /// <summary>
    /// Forces a send on the next UpdateRuntimeMotorsCommands, even before the timer fires.
    /// </summary>
    private bool updateCommand;

    private Timer timerStep = new Timer();

    /// <summary>
    /// Averaged readings above OFF_LIMIT or ON_LIMIT make the IR methods return -1.
    /// </summary>
    static private int OFF_LIMIT = 1500;
    static private int ON_LIMIT = 2800;
    static private int THRESHOLD_VISIBILITY = 90;
    
    /// <summary>
    /// Must exceed 2, because UpdateReferenceSensors divides by the length minus 2.
    /// </summary>
    static private int CACHE_NUMBERS = 8;

    /// <summary>
    /// Order is ON and OFF of WelnotoRobotBLE sensor 1, then ON and OFF of sensor 0. As a result,
    /// idIR 0 in the IR methods reads hardware sensor 1.
    /// </summary>
    private int[] sersorsValues = new int[4];
    private int[][] sensorsChache;
    private int indexSensorsCache = 0;
    private void Awake(){
		instance = this;
        InitializeSensorsCaching();

        InitRealtimeCommands();
    }


	void Start(){	
		
		// Keeps the device awake while the robot is driven.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		
		WelnotoRobotBLE.singleton().initialize(WelnotoRobotBLE.DEVICE_NAME);
		
	}

	public static bool isConnectionEnabled(){
		return WelnotoRobotBLE.singleton().connectioEnabled;
	}

	/// <summary>
	/// Disabling clears the flag before disconnecting. Enabling sets the flag, re-initializes with
	/// the autoconnect name, and starts a scan.
	/// </summary>
	public static void ToggleConnection(){
		bool isActive = WelnotoRobotBLE.singleton().connectioEnabled;

		if(isActive){
			Debug.Log("DISABLE BLE");
			WelnotoRobotBLE.singleton().connectioEnabled = false;
			WelnotoRobotBLE.singleton().disconnect();
		}else{
			Debug.Log("ENABLE BLE");
			WelnotoRobotBLE.singleton().connectioEnabled = true;
			WelnotoRobotBLE.singleton().initialize(WelnotoRobotBLE.DEVICE_NAME);
			WelnotoRobotBLE.singleton().StartScan();
		}
	}

	void OnApplicationPause(bool pauseStatus){
	}

	private void InitRealtimeCommands(){
        for (int i = 0; i < 3; i++)
        {
            realtimeCommand[i].what = WelnotoRobotBLE.MOTOR_BRAKE;
            realtimeCommand[i].intensity = 0f;
            realtimeCommand[i].duration = 0f;
        }
    }

    /// <summary>
    /// Both drive motors first get full intensity for 2.5 s. _direct_drive_motor swaps forward and
    /// backward. Straight moves spin the two motors in opposite modes, while LEFT and RIGHT give
    /// both the same mode. For example, DOWN_RIGHT runs motor 0 at 1 and motor 1 at 0.65.
    /// </summary>
    public static void MoveAction(STATE_MOVE sm)
    {
        RobotDescription current_description = PlayerRobot.selected_robot_decription;
        realtimeCommand[0].duration = realtimeCommand[1].duration = 2.5f;
        realtimeCommand[0].intensity = realtimeCommand[1].intensity = 1;

        switch (sm)
        {
            case STATE_MOVE.DOWN_RIGHT:
            case STATE_MOVE.DOWN_LEFT:
            case STATE_MOVE.DOWN:
                realtimeCommand[0].what = current_description._direct_drive_motor ? WelnotoRobotBLE.MOTOR_FORWARD : WelnotoRobotBLE.MOTOR_BACKWARD;
                realtimeCommand[1].what = current_description._direct_drive_motor ? WelnotoRobotBLE.MOTOR_BACKWARD : WelnotoRobotBLE.MOTOR_FORWARD;
                if (sm == STATE_MOVE.DOWN_RIGHT)
                {
                    realtimeCommand[1].intensity = TURN_VALUE;
                }
                else if (sm == STATE_MOVE.DOWN_LEFT)
                {
                    realtimeCommand[0].intensity = TURN_VALUE;
                }
                break;
            case STATE_MOVE.UP:
            case STATE_MOVE.UP_RIGHT:
            case STATE_MOVE.UP_LEFT:
                realtimeCommand[0].what = current_description._direct_drive_motor ? WelnotoRobotBLE.MOTOR_BACKWARD : WelnotoRobotBLE.MOTOR_FORWARD;
                realtimeCommand[1].what = current_description._direct_drive_motor ? WelnotoRobotBLE.MOTOR_FORWARD : WelnotoRobotBLE.MOTOR_BACKWARD;
                if (sm == STATE_MOVE.UP_RIGHT)
                {
                    realtimeCommand[1].intensity = TURN_VALUE;
                }
                else if (sm == STATE_MOVE.UP_LEFT)
                {
                    realtimeCommand[0].intensity = TURN_VALUE;
                }
                break;
            case STATE_MOVE.LEFT:
                realtimeCommand[0].what = realtimeCommand[1].what = current_description._direct_drive_motor ? WelnotoRobotBLE.MOTOR_FORWARD : WelnotoRobotBLE.MOTOR_BACKWARD;
                break;
            case STATE_MOVE.RIGHT:
                realtimeCommand[0].what = realtimeCommand[1].what = current_description._direct_drive_motor ? WelnotoRobotBLE.MOTOR_BACKWARD : WelnotoRobotBLE.MOTOR_FORWARD;
                break;
            case STATE_MOVE.STOP:
                realtimeCommand[0].what = realtimeCommand[1].what = WelnotoRobotBLE.MOTOR_BRAKE;
                // STOP brakes both motors but keeps the 2.5 s duration set above.
                realtimeCommand[0].intensity = realtimeCommand[1].intensity = 0;
                break;
        }

        ApplyRealtimeCommands();
    }

    public static void RealtimePinzaCommand(PINZA_MOVE pm)
    {
        RobotDescription current_description = PlayerRobot.selected_robot_decription;
        realtimeCommand[2].intensity = 1f;
        switch (pm)
        {
            case PINZA_MOVE.OPEN:
                // _direct_cluster_motor swaps which mode opens and which closes.
                realtimeCommand[2].what = current_description._direct_cluster_motor ? WelnotoRobotBLE.MOTOR_FORWARD : WelnotoRobotBLE.MOTOR_BACKWARD;
                break;
            case PINZA_MOVE.CLOSE:
                realtimeCommand[2].what = current_description._direct_cluster_motor ? WelnotoRobotBLE.MOTOR_BACKWARD : WelnotoRobotBLE.MOTOR_FORWARD;
                break;
            case PINZA_MOVE.STOP:
                realtimeCommand[2].what = WelnotoRobotBLE.MOTOR_BRAKE;
                realtimeCommand[2].intensity = 0;
                break;
        }

        realtimeCommand[2].duration = 2.5f;
        ApplyRealtimeCommands();
    }

    public static void RealtimeMotorCommand(int idMotor, float power = 1f)
    {
        // The sign of power picks direction and its magnitude is clamped. For example, -1.5 gives
        // BACKWARD at 1, and 0 gives BRAKE at 0. An idMotor outside 0–2 throws.
        float poewrFix = Mathf.Clamp01(Mathf.Abs(power));
        realtimeCommand[idMotor].what = poewrFix == 0f ? WelnotoRobotBLE.MOTOR_BRAKE : power > 0f ? WelnotoRobotBLE.MOTOR_FORWARD : WelnotoRobotBLE.MOTOR_BACKWARD;
        realtimeCommand[idMotor].duration = 2.5f;
        realtimeCommand[idMotor].intensity = poewrFix;

        ApplyRealtimeCommands();
    }

    /// <summary>
    /// Flattens the slots into the parallel arrays Motors expects. Motors itself returns without
    /// writing when not connected.
    /// </summary>
    private static void ApplyRealtimeCommands()
    {
        int[] what = new int[3];
        float[] intensity = new float[3];
        float[] duration = new float[3];

        for (int i = 0; i < 3; i++)
        {
            what[i] = realtimeCommand[i].what;
            intensity[i] = realtimeCommand[i].intensity;
            duration[i] = realtimeCommand[i].duration;
        }

        debugMotors.SetValues(what, intensity);
        WelnotoRobotBLE.singleton().Motors(what, intensity, duration);
    }

    /// <summary>
    /// Expired slots are skipped, so their entries stay at 0 intensity. minStep is the shortest
    /// remaining duration, capped at 2.5 s. For example, remaining times 8888888 and 0.3 give
    /// minStep 0.3.
    /// </summary>
    private void UpdateRuntimeMotorsCommands()
    {
        int[] what = new int[3];
        float[] intensity = new float[3];
        float[] duration = new float[3];
        float minStep = float.MaxValue;

        for (int i = 0; i < 3; i++)
        {
            if (timerStep.running)
            {
                command[i].duration -= Time.deltaTime;
            }

            command[i].duration = Mathf.Clamp(command[i].duration, 0, float.MaxValue);

            if (command[i].duration <= 0)
            {
                continue;
            }

            what[i] = command[i].what;
            intensity[i] = command[i].intensity;
            float fixedDuration = command[i].duration > 2.5f ? 2.5f : command[i].duration;
            if (fixedDuration < minStep)
            {
                minStep = fixedDuration;
            }
        }

        if (timerStep.Update())
        {
            updateCommand = true;
        }

        if (updateCommand)
        {
            // Turns expired slots into brakes for later frames. This frame's arrays were already
            // filled, so expired slots go out as zeros.
            CheckMotors();

            // When every slot has expired, minStep stays at MaxValue and the sent durations stay
            // 0.
            if (minStep != float.MaxValue)
            {
                for (int i = 0; i < 3; i++)
                {
                    duration[i] = minStep;
                }
            }

            // The resend period is the smaller of minStep and 0.1 s; with everything expired, it
            // is 0.1 s.
            timerStep.Start(minStep > 0.1f ? 0.1f : minStep);
            updateCommand = false;
            WelnotoRobotBLE.singleton().Motors(what, intensity, duration);
        }
    }

    private void CheckMotors()
    {
        for (int i = 0; i < 3; i++)
        {
            if (command[i].duration <= 0)
            {
                command[i].what = WelnotoRobotBLE.MOTOR_BRAKE;
                command[i].intensity = 0f;
                command[i].duration = 0;
            }
        }
    }

    /// <summary>
    /// The default duration acts as effectively unlimited run time until changed; power 0 brakes for 0.1
    /// s. This needs an Awake'd instance.
    /// </summary>
    public static void BlockMotorCommand(int idMotor, float power = 1f, bool updateCommand = true, float duration = 8888888f)
    {
        // Direction and intensity follow the same rules as RealtimeMotorCommand.
        float poewrFix = Mathf.Clamp01(Mathf.Abs(power));

        instance.command[idMotor].what = poewrFix == 0f ? WelnotoRobotBLE.MOTOR_BRAKE : power > 0f ? WelnotoRobotBLE.MOTOR_FORWARD : WelnotoRobotBLE.MOTOR_BACKWARD;
        // A brake lasts 0.1 s, after which CheckMotors resets the slot.
        instance.command[idMotor].duration = poewrFix == 0 ? 0.1f : duration;
        instance.command[idMotor].intensity = poewrFix;

        // Passing false queues the command without sending it until timerStep fires.
        instance.updateCommand = updateCommand;
    }

    void Update()
    {
        UpdateRuntimeMotorsCommands();
    }

    public static void RealtimeMode(bool realtime)
    {
        if (instance != null)
        {
            // A disabled component gets no Update calls, so block durations freeze while realtime
            // mode is on.
            instance.enabled = !realtime;
        }
    }

    	
	public static void StartScheme(){
		for (int i = 0; i < 3; i++)
        {
            // 0 equals MOTOR_BACKWARD's value, so slots become backward at zero intensity with no
            // time left.
            instance.command[i].what = 0;
            instance.command[i].intensity = 0;
            instance.command[i].duration = 0;
        }

        instance.timerStep.Stop();
        instance.updateCommand = false;
	}

	// reproducir un sonido

    public static void PlaySound(int n_sound, bool loop)
    {
       
        // Passed straight through; WelnotoRobotBLE ignores it while not connected.
        WelnotoRobotBLE.singleton().PlaySound(n_sound, loop);     
	}

    private void InitializeSensorsCaching(){
        // Plain assignment replaces any other listener on the static delegate.
        WelnotoRobotBLE.onDidReceiveSensorsData = UpdateSensorsValues;
        if (sensorsChache == null)
        {
            sensorsChache = new int[CACHE_NUMBERS][];

            for (int i = 0; i < sensorsChache.Length; i++)
            {
                sensorsChache[i] = new int[4];
            }
        }
    }

    private void UpdateSensorsValues()
    {
        int[] senValue = new int[4];
        senValue[0] = WelnotoRobotBLE.singleton().IRValueON(1);
        senValue[1] = WelnotoRobotBLE.singleton().IRValueOFF(1);
        senValue[2] = WelnotoRobotBLE.singleton().IRValueON(0);
        senValue[3] = WelnotoRobotBLE.singleton().IRValueOFF(0);
        // Each reading goes into the next slot and the index wraps after the last one, so the
        // cache always holds the latest eight readings.
        sensorsChache[indexSensorsCache++] = senValue;
        if (indexSensorsCache > sensorsChache.Length - 1)
        {
            indexSensorsCache = 0;
        }

        UpdateReferenceSensors();
    }

    /// <summary>
    /// Trimmed mean: sum all cached values, drop one max and one min, and divide by 6. For example,
    /// 10, 20, …, 80 gives (360 − 90) / 6 = 45. Integer division truncates. Until eight readings
    /// arrive, the initial zero slots pull the average down.
    /// </summary>
    private void UpdateReferenceSensors()
    {
        for (int i = 0; i < sersorsValues.Length; i++)
        {
            sersorsValues[i] = 0;
            int max = int.MinValue;
            int min = int.MaxValue;
            for (int j = 0; j < sensorsChache.Length; j++)
            {
                int v = sensorsChache[j][i];
                max = Mathf.Max(max, v);
                min = Mathf.Min(min, v);
                sersorsValues[i] += v; 
            }
            sersorsValues[i] -= (max + min);
            sersorsValues[i] /= sensorsChache.Length - 2;
        }
    }

    /// <summary>
    /// Returns -1 for out-of-range readings, 1 when ON − OFF exceeds the threshold, and 0
    /// otherwise. For example, ON 500 and OFF 300 give 200 &gt; 90, so the result is 1.
    /// </summary>
    public static int CheckVisibilityIR(int idIR)
    {
        int ON = instance.sersorsValues[idIR * 2];
        int OFF = instance.sersorsValues[idIR * 2 + 1];

        if (OFF > OFF_LIMIT)
        {
            return -1;
        }
        else if (ON > ON_LIMIT)
        {
            return -1;
        }

        int umbral = THRESHOLD_VISIBILITY;

        if (idIR == 1 && PlayerRobot.last_active_status_game == STATUS_GAME.MAKE_ACTIVITY && TutorialManager.ACTIVITY == "activity_10")
        {
            // In this activity, idIR 1 needs twice the usual difference to count as visible.
            umbral = 180;
        }

        return ON - OFF > umbral ? 1 : 0;
    }

    public static int IntensityIR(int idIR)
    {
        int ON = instance.sersorsValues[idIR * 2];
        int OFF = instance.sersorsValues[idIR * 2 + 1];

        if (OFF > OFF_LIMIT)
        {
            return -1;
        }
        else if (ON > ON_LIMIT)
        {
            return -1;
        }

        // Uses the same -1 limits as CheckVisibilityIR but returns the raw difference.
        return ON - OFF; 
    }

    // comprueba si el sensor táctil esta activo
    public static bool CheckTouch(){
		// Reads the latest raw sensor message rather than the averaged cache.
		return WelnotoRobotBLE.singleton().TouchPressed();
	}

    
}
