/*
 * Reset queues Pinza at +0.8 and a 1e+07 s MotorsDestraTutta, re-sent in 1 s slices. When IR
 * sensor 0 reads 1, it drives 2 s, runs Pinza at -0.8 until touch or READY, pauses 2 s, backs off
 * 2 s and plays a final sound.
 */
using UnityEngine;

public class Activity9 : Activity
{
	int step = -1;

	protected override void Reset()
	{
		step = -1;
		Pinza (0.8f, 1.5f);
		MotorsDestraTutta (1e+07f);
	}

	protected override void AI() {
		if (step > 5)
			return;
		if (STARTED)
		{
			if (step < 0)
			{
				if (RobotControllerBLE.CheckVisibilityIR (0) == 1)
				{
					LOG ("VISTO! AVANZO!");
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
					LOG ("ATTIVITA' TERMINATA");
					RobotControllerBLE.PlaySound(1, false);
					break;
				}
				step++;
			}
		}
	}
}
