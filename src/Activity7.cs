/*
 * Loops 2.5 s MotorsAvantiTutta drives. IR sensor 0 reading 1 triggers a 0.75 s MotorsDestraTutta
 * and sensor 1 a MotorsSinistraTutta, and the loop restarts on READY.
 */
using UnityEngine;

public class Activity7 : Activity
{
	int step = -1;

	protected override void Reset()
	{
		step = -1;
	}

	protected override void AI() {

		if (STARTED)
		{

			if (step < 0)
			{
				MotorsAvantiTutta (2, 2.5f);
				step = 0;
				return;
			}
			if (RobotControllerBLE.CheckVisibilityIR (0) == 1 && step == 0)
			{
				MotorsDestraTutta (0.75f);
				step = 1;
			}else if (RobotControllerBLE.CheckVisibilityIR (1) == 1 && step == 0)
			{
				MotorsSinistraTutta (0.75f);
				step = 1;
			}else if(st ==state.READY)
				step = -1;
		}
	}
}
