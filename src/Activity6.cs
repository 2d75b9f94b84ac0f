/*
 * Waits for IR sensor 0, records IR sensor 1 as a reference and drives while timing. When that
 * sensor drops more than 200 below the reference, it drives 0.5 s more, pauses 1 s and reverses
 * for the total time measured.
 */
using UnityEngine;

public class Activity6 : Activity
{
	int whiteDiff;
	int step = -1;
	float time = 0;

	protected override void Reset()
	{
		step = -1;
	}

	protected override void AI() {
		if (step > 3)
			return;
		if (STARTED)
		{
			if (step < 0)
			{
				if (RobotControllerBLE.CheckVisibilityIR (0) == 1)
				{
					LOG ("VISTO! AVANZO!");
					step = 0;
					whiteDiff = RobotControllerBLE.IntensityIR (1);
					MotorsAvantiTutta (1, 1000);
					time = 0;
				}
				return;
			}
			if (step == 0)
			{
				
				time += Time.deltaTime;
				if (whiteDiff - RobotControllerBLE.IntensityIR (1) > 200)
				{
					LOG ("VISTA! LINEA!");
					MotorsAvantiTutta (1, 0.5f);
					// Counts the extra 0.5 s so that the reverse covers it too.
					time += 0.5f;
					step = 1;
				}
			}
			if (step > 0 && st == state.READY)
			{
				switch (step)
				{
				case 1:
					LOG ("ASPETTO 1 SECs!");
					Pause (1);
					break;
				case 2:
					LOG ("SI TORNA INDIETRO! sec: " + time);
					MotorsIndietroTutta (1, time);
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
