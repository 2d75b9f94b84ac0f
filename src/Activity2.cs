/*
 * Same one-step-per-READY scheme as Activity1 with a longer script: MotorsAvantiTutta 3 s, a sound
 * and 2 s pause, MotorsIndietroTutta at 0.7 for 3 s, MotorsSinistraTutta 1.1 s, MotorsDestraTutta
 * 2.2 s, MotorsSinistraTutta 1.1 s, a sound and pause, MotorsAvantiDestra 6 s, a pause and a final
 * sound.
 */
using UnityEngine;

public class Activity2 : Activity
{
	int step = -1;

	protected override void Reset()
	{
		step = -1;
	}

	protected override void AI() {
		if (step > 10)
			return;
		if (STARTED && st == state.READY)
		{
			step++;
			switch (step)
			{
			case 0:
				MotorsAvantiTutta (1, 3);
				break;
			case 1:
				RobotControllerBLE.PlaySound(2, false);
				Pause (2);
				break;
			case 2:
				MotorsIndietroTutta (0.7f, 3);
				break;
			case 3:
				MotorsSinistraTutta (1.1f);
				break;
			case 4:
				MotorsDestraTutta (2.2f);
				break;
			case 5:
				MotorsSinistraTutta (1.1f);
				break;
			case 6:
				RobotControllerBLE.PlaySound(2, false);
				Pause (2);
				break;
			case 7:
				MotorsAvantiDestra (6);
				break;
			case 8:
				Pause (1);
				break;
			case 9:
				RobotControllerBLE.PlaySound(1, false);
				LOG ("FINE");
				break;
			}
		}
	}
}
