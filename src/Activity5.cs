/*
 * Line follower: the IR readings on the first frame become the white reference, and then it
 * drives. While a sensor reads darker, it runs MotorsSinistraTutta for sensor 0 or
 * MotorsDestraTutta for sensor 1 until that sensor clears.
 */
using UnityEngine;

public class Activity5 : Activity
{
	int step = -1;
	int line = -1;
	int[] whiteDiff = new int[2];


	protected override void Reset()
	{
		step = -1;
		line = -1;
	}

	private int BlackLine(int idIR)
	{
		// For example, with a reference of 800, a reading of 750 gives 50, which is under the 100
		// cutoff, so 0; a reading of 600 gives 200.
		int val = whiteDiff[idIR] - RobotControllerBLE.IntensityIR (idIR);
		if (val < whiteDiff[idIR]*0.125f)//verso il bianco arrotondo
			return 0;
		return val;
	}

	protected override void AI()
	{
		if(STARTED)
		{
			if (step < 0)
			{
				whiteDiff[0] = RobotControllerBLE.IntensityIR (0);
				whiteDiff[1] = RobotControllerBLE.IntensityIR (1);
				step = 1;
				MotorsAvantiTutta(1,1000);
			}
			if (step == 1)
			{
				if (BlackLine(0)>0)
				{
					MotorsSinistraTutta (1000);
					step = 2;
					line = 0;
				}
				if (BlackLine(1) > 0)
				{
					MotorsDestraTutta(1000);
					step = 2;
					line = 1;
				}
			}
			if (step == 2 && BlackLine(line)==0)
			{
				step = 1;
				MotorsAvantiTutta(1,1000);
			}
		}
	}
}
