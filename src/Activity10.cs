/*
 * After IR sensor 1 reads 1, it drives for 2 s and runs Pinza at -0.8 until touch or READY, then
 * backs off. It picks MotorsDestraTutta or MotorsSinistraTutta from IR sensor 0, drives, runs
 * Pinza at +0.8, backs off and takes the opposite side. Steps 0 and 1 poll sensors every frame;
 * from step 2 on, each READY runs one case.
 */
using UnityEngine;

public class Activity10 : Activity
{
	bool black;
	int step = -1;

	protected override void Reset()
	{
		step = -1;
		// Queued before StartActivity sets READY, so it is sent on the first frame.
		Pinza (0.8f, 1.5f);
	}

	protected override void AI() {
		if (step > 9)
			return;
		if (STARTED)
		{
			if (step < 0)
			{
				if (RobotControllerBLE.CheckVisibilityIR (1) == 1)
				{
					LOG ("AVANZO!");
					step = 0;
					MotorsAvantiTutta (1, 2);
				}
				return;
			}
			if (step == 0)
			{
				if (st == state.READY) {
					LOG ("ARRIVATO");
					step = 1;
					Pinza (-0.8f, 3);
				}
				return;
			}
			if (step == 1)
			{
				if (RobotControllerBLE.CheckTouch () || st == state.READY) {
					LOG ("PRESO");
					Pause (2);
					step = 2;
				}
				return;
			}
			if (step > 1 && st == state.READY)
			{
				switch (step)
				{
				case 2:
					LOG ("SI TORNA INDIETRO! sec: 2");
					MotorsIndietroTutta (1, 2);
					break;
				case 3:
					// black is kept so that case 7 takes the other side.
					black = RobotControllerBLE.CheckVisibilityIR(0) == 0;
					if (black)
						MotorsDestraTutta (2.2f);
					else 
						MotorsSinistraTutta (2.2f);
					break;
				case 4:
					LOG ("AVANTI sec: 2");
					MotorsAvantiTutta (1, 2);
					break;
				case 5:
					LOG ("MOLLO "+(black?"NERO":"BIANCO"));
					Pinza (0.8f, 1.5f);
					break;
				case 6:
					LOG ("SI TORNA INDIETRO! sec: 2");
					MotorsIndietroTutta (1, 2);
					break;
				case 7:
					if (!black)
						MotorsDestraTutta (2.2f);
					else
						MotorsSinistraTutta (2.2f);
					break;
				case 8:
					Pinza (-0.8f, 0.5f);
					break;
				case 9:
					LOG ("FINE");
					RobotControllerBLE.PlaySound(1, false);
					break;
				}
				step++;
			}
		}
	}
}
