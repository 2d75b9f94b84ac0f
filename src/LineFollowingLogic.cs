/*
 * Steers with two IR sensors through a small state machine advanced on each Evaluate. It evaluates
 * its brother and its next on every call; it never calls onValidEvaluation, so it keeps control
 * until something else moves it.
 */
using UnityEngine;


public class LineFollowingLogic : LogicBlock {

	private float intensity = 1f;

    Timer timer = new Timer();
    /// <summary>
    /// Step -1 takes the white readings, 1 waits for a sensor to see black, 2 turns until that
    /// sensor clears, and 3 waits out a 0.1 s timer. idIR is the sensor being corrected.
    /// </summary>
    int step = -1;
    int idIR = -1;

    int[] white = new int[2];

    public override void StartSimulation() {
        step = idIR = -1;
    }

	public override void OnExitBlock () {
		base.OnExitBlock ();
		if (next) {
			next.OnExitBlock ();
		}

		step = idIR = -1;
		MoveLogic.Motors(0);
	}

	public override void StopSimulation () {
		step = idIR = -1;
        MoveLogic.Motors(0);
	}

    public override void Evaluate()
    {
        if (step < 0) {
            white[0] = RobotControllerBLE.IntensityIR(0);
            white[1] = RobotControllerBLE.IntensityIR(1);
            step = 1;
            MoveLogic.Motors(intensity);
        }

        if (step == 1) {
            if (IRLineFollowingLogic.BlackLine(white[0], 0) > 0) {
                TurnLogic.Motors(-intensity);
                step = 2;
                idIR = 0;
            }
            // If both sensors read black in the same call, this second check wins and sensor 1 is
            // watched.
            if (IRLineFollowingLogic.BlackLine(white[1], 1) > 0) {
                TurnLogic.Motors(intensity);
                step = 2;
                idIR = 1;
            }
        }

        if (step == 2 && IRLineFollowingLogic.BlackLine(white[idIR], idIR) == 0) {
            step = 3;
            timer.Start(0.1f, Timer.Type.NORMAL);
            MoveLogic.Motors(intensity);
        }

        if (step == 3 && timer.Update()) {
            step = 1;
        }

        base.Evaluate();
	    if (next) {
			next.Evaluate();
		}
	}

    
    public override void Setup (params object[] vars) {
		intensity = (float)vars[0];
	}

	public override object[] GetParamsForGraphicBlock () {
		object[] profile = new object[] {
			intensity
		};

		return profile;
	}
}
