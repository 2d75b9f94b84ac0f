/*
 * Base component for timed robot routines. Subclass helpers fill three command slots and raise
 * updateCommand. Update counts the slot durations down, sends pending commands to WelnotoRobotBLE
 * in slices of at most 2.5 s timed by timerStep, and sets st to STEP while work remains or to
 * READY once it runs out. AI is then called every frame, so a command queued there is sent, and st
 * leaves READY, only on the next frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class Activity : MonoBehaviour
{
	/// <summary>
	/// Raised by the command helpers and by a finished slice, and cleared only when a non-empty
	/// slice is sent.
	/// </summary>
	private bool updateCommand = false;
	protected enum state { READY, STEP, STOP };
	protected MotorCommand[] command = new MotorCommand[3];
	protected struct MotorCommand
	{
		public int what;
		public float intensity;
		public float duration;
	}
	Timer timerStep = new Timer();
	/// <summary>
	/// Seconds requested by Pause, used once as the next slice length and then reset to -1.
	/// </summary>
	float pauseTimer = -1;
	protected state st = state.STOP;

	// Use this for initialization
	void Start () {
		// Keeps the object through the scene load started by TESTBLE.StartActivity, so EXIT can
		// find it there.
		DontDestroyOnLoad(this.gameObject);
	}

	protected void LOG(string log)
	{
		// EXIT.instance is set only in EXIT.StartActivity, so messages logged before that are
		// dropped.
		if(EXIT.instance!=null)
		    EXIT.instance.text.text = log;
	}

	protected bool STARTED
	{
		get{ return st != state.STOP; }
	}

	public void StartActivity()
	{
		LOG ("StartActivity");
		Reset ();
		st = state.READY;
	}

	public void StopActivity()
	{
		st = state.STOP;
	    DestroyImmediate(this.gameObject);
	}

	void Update()
	{
		int[] finalMotor = new int[3];
		float[] finalIntensity = new float[3];
		float[] finalDuration = new float[3];

		//per capire il tempo di esecuzione step
		//Aggiorno il duration
		float minDuration = Mathf.Infinity;
		for (int i = 0; i < 3; i++)
		{
			// Durations count down only while a slice is timing.
			if (timerStep.running)
				command [i].duration -= Time.deltaTime;
			//Entro i limiti
			command [i].duration = Mathf.Clamp (command [i].duration, 0, Mathf.Infinity); //non posso avere meno di 0
			if (command [i].duration <= 0) continue;
			//Salvo info
			finalMotor [i] = command [i].what;
			finalIntensity [i] = command [i].intensity;
			//Prendo minore
			float currentCommandDuration = command [i].duration > 2.5 ? 1 : command [i].duration;
			if (currentCommandDuration < minDuration)
				minDuration = currentCommandDuration;
		}

		if (timerStep.Update (-1))
			updateCommand = true;

		if (updateCommand)
		{
			//se nemmno un oggetto che va
			if (minDuration == Mathf.Infinity)
			{
				// No slot has time left, so st stays STEP while a slice such as a Pause is still
				// timing.
				if(timerStep.running)//caso timer ancora attivo il duration == infinity
				   st = state.STEP;
				else //sono passati i 2.5 sec
				   st = state.READY;
			}
			else
			{
				st = state.STEP;
				bool changeMotor = false;
				for (int i = 0; i < 3; i++)
				{
					finalDuration [i] = minDuration;
					changeMotor |=  command [i].duration > 0;
				}
				// Pause brakes for 0.1 s but stretches the timer to the full pause length.
				if (pauseTimer > 0) {
					minDuration = pauseTimer;
					pauseTimer = -1;
				}
				timerStep.Start (minDuration, Timer.Type.NORMAL);
				updateCommand = false;
				WelnotoRobotBLE.singleton ().Motors (finalMotor, finalIntensity, finalDuration);
			}
			// Resets expired slots to brake on both branches.
			CheckMotors ();//zero anche lo stato interno
		}
		AI ();
	}

	//Io qui imposto i motori, e appena terminano riaggiorno READY E STEP

	void CheckMotors()
	{
		for (int i = 0; i < 3; i++)
		{ 
			if(command[i].duration <= 0)
			{
				command [i].what = WelnotoRobotBLE.MOTOR_BRAKE;
				command [i].intensity = 0;
				command [i].duration = 0;
			}
		}
	}

	protected virtual void AI()
	{
	}

	protected virtual void Reset()
	{
	}

	/// <summary>
	/// Straight driving runs slot 0 backward and slot 1 forward; the Indietro helpers swap the two,
	/// and the Destra/Sinistra variants drop one side to 0.4.
	/// </summary>
	protected void MotorsAvantiTutta(float intensity, float duration = 2.5f)
	{
		command [0].what = WelnotoRobotBLE.MOTOR_BACKWARD;
		command [1].what = WelnotoRobotBLE.MOTOR_FORWARD;
		for (int i = 0; i < 2; i++)
		{
			command [i].intensity = intensity;
			command [i].duration = duration;
		}
		updateCommand = true;
	}

	protected void MotorsAvantiDestra(float duration = 2.5f)
	{
		command [0].what = WelnotoRobotBLE.MOTOR_BACKWARD;
		command [0].intensity = 1;
		command [0].duration = duration;
		command [1].what = WelnotoRobotBLE.MOTOR_FORWARD;
		command [1].intensity = 0.4f;
		command [1].duration = duration;
		updateCommand = true;
	}

	protected void MotorsAvantiSinistra(float duration = 2.5f)
	{
		command [0].what = WelnotoRobotBLE.MOTOR_BACKWARD;
		command [0].intensity = 0.4f;
		command [0].duration = duration;
		command [1].what = WelnotoRobotBLE.MOTOR_FORWARD;
		command [1].intensity = 1;
		command [1].duration = duration;
		updateCommand = true;
	}

	protected void MotorsIndietroTutta(float intensity, float duration = 2.5f)
	{
		command [0].what = WelnotoRobotBLE.MOTOR_FORWARD;
		command [1].what = WelnotoRobotBLE.MOTOR_BACKWARD;
		for (int i = 0; i < 2; i++)
		{
			command [i].intensity = intensity;
			command [i].duration = duration;
		}
		updateCommand = true;
	}

	protected void MotorsIndietroDestra(float duration = 2.5f)
	{
		command [0].what = WelnotoRobotBLE.MOTOR_FORWARD;
		command [0].intensity = 1;
		command [0].duration = duration;
		command [1].what = WelnotoRobotBLE.MOTOR_BACKWARD;
		command [1].intensity = 0.4f;
		command [1].duration = duration;
		updateCommand = true;
	}

	protected void MotorsIndietroSinistra(float duration = 2.5f)
	{
		command [0].what = WelnotoRobotBLE.MOTOR_FORWARD;
		command [0].intensity = 0.4f;
		command [0].duration = duration;
		command [1].what = WelnotoRobotBLE.MOTOR_BACKWARD;
		command [1].intensity = 1;
		command [1].duration = duration;
		updateCommand = true;
	}

	protected void MotorsDestraTutta(float duration = 2.5f)
	{
		for (int i = 0; i < 2; i++)
		{
			command [i].what = WelnotoRobotBLE.MOTOR_BACKWARD;
			command [i].intensity = 1;
			command [i].duration = duration;
		}
		updateCommand = true;
	}

	protected void MotorsSinistraTutta(float duration = 2.5f)
	{
		for (int i = 0; i < 2; i++)
		{
			command [i].what = WelnotoRobotBLE.MOTOR_FORWARD;
			command [i].intensity = 1;
			command [i].duration = duration;
		}
		updateCommand = true;
	}
	protected void Pinza(float intensity, float duration = 2.5f)
	{
		// The sign picks the direction, with zero counting as backward, and only the magnitude is
		// sent.
		command [2].what = intensity > 0 ? WelnotoRobotBLE.MOTOR_FORWARD : WelnotoRobotBLE.MOTOR_BACKWARD;
		command [2].intensity = Mathf.Abs (intensity);
		command [2].duration = duration;
		updateCommand = true;
	}
	protected void MovementStop()
	{
		// Brakes only the drive slots and leaves slot 2 running.
		for (int i = 0; i < 2; i++)
		{
			command [i].what = WelnotoRobotBLE.MOTOR_BRAKE;
			command [i].intensity = 0;
			command [i].duration = 0.1f;
		}
		updateCommand = true;
	}

	protected void MotorsStop()
	{
		for (int i = 0; i < 3; i++)
		{
			command [i].what = WelnotoRobotBLE.MOTOR_BRAKE;
			command [i].intensity = 0;
			// The 0.1 s duration keeps the slot non-empty, so the brake is actually sent.
			command [i].duration = 0.1f;
		}
		updateCommand = true;
	}

	protected void Pause(float duration)
	{
		MotorsStop ();
		this.pauseTimer = duration;
	}
}
