/*
 * Plays a fixed script, one step per READY: MotorsAvantiTutta for 3 s, a sound and 3 s Pause, then
 * MotorsDestraTutta, MotorsAvantiTutta, MotorsSinistraTutta and MotorsAvantiTutta at 3 s each,
 * then a 1 s pause and a final sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class Activity1 : Activity
{
	int step = -1;

	protected override void Reset()
	{
		step = -1;
	}

	protected override void AI() {
		if (step > 7)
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
				Pause (3);
				break;
			case 2:
				MotorsDestraTutta (3);
				break;
			case 3:
				MotorsAvantiTutta (1, 3);
				break;
			case 4:
				MotorsSinistraTutta (3);
				break;
			case 5:
				MotorsAvantiTutta (1, 3);
				break;
			case 6:
				Pause (1);
				break;
			case 7:
				RobotControllerBLE.PlaySound(1, false);
				LOG ("FINE");
				break;
			}
		}
	}
}
