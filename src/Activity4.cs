/*
 * While IR sensor 0 reads 1, it keeps driving in 1.2 s bursts and flips the Pinza direction each
 * time pinzaT ends after 1 s. Once the sensor reads 0, all motors stop and it waits again.
 */
using UnityEngine;

public class Activity4 : Activity
{
	float pinza;
	int step = -1;
	Timer pinzaT = new Timer();

	protected override void Reset()
	{
		step = -1;
		pinza = -0.8f;
	}

	private void PinzaS()
	{
		pinza *= -1;
		Pinza (pinza, 1);
		pinzaT.Start(1, Timer.Type.NORMAL);
	}

	protected override void AI() {
		if (STARTED)
		{
			if (step < 0)
			{
				if (RobotControllerBLE.CheckVisibilityIR (0) == 1)
				{
					LOG ("VISTO! INSEGUO!");
					step = 0;
					MotorsAvantiTutta (1, 1.2f);
					PinzaS ();
				}
				return;
			}
			if (RobotControllerBLE.CheckVisibilityIR (0) == 0)
			{
				MotorsStop ();
				step = -1;
			}
			if (pinzaT.Update (-1))
			{
				MotorsAvantiTutta (1, 1.2f);
				PinzaS ();
			}
		}
	}
}
