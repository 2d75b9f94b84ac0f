/*
 * Waits for IR sensor 0 to read 1, drives for 2 s, makes one random 4 s move, then returns to
 * waiting.
 */
using UnityEngine;

public class Activity3 : Activity
{
	float timeSafe = 0;
	int step = -1;

	protected override void Reset()
	{
		step = -1;
		timeSafe = 0;
	}

	protected override void AI() {
		if (STARTED)
		{
			int visibil = RobotControllerBLE.CheckVisibilityIR (0);

			if (step < 0)
			{
				if (visibil == 1)
				{
					LOG ("VISTO! SCAPPO!");
					timeSafe = 0;
					step = 0;
					MotorsAvantiTutta (1, 2);
				}
				return;
			}

			if (st == state.READY)
			{
				switch (step)
				{
				case 0:
					{
						// Two separate draws: about 33% MotorsAvantiDestra, 67% × 66% ≈ 44%
						// MotorsAvantiSinistra, and the remaining ≈ 23% MotorsAvantiTutta.
						if (Random.Range (0, 100) < 33) {
							MotorsAvantiDestra (4);
						} else if (Random.Range (0, 100) < 66) {
							MotorsAvantiSinistra (4);
						} else {
							MotorsAvantiTutta (1, 4);
						}
					}break;
				case 1:
					step = -2;//step iniziale
					break;
				}
				step++;
			}
		}
	}
}
