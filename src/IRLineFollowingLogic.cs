/*
 * Compares one IR sensor with a white level read at simulation start. It hands control to next
 * when the sensor reads black (seen false) or reads no black (seen true).
 */
using UnityEngine;


public class IRLineFollowingLogic : IRLogic {

	private int whiteValue;


	public override void Evaluate() {
        if (TutorialManager.IRLineFollowingUseBaseVersion(this)) {
            base.Evaluate();
            return;
        }
        if (!seen){
            if (BlackLine(whiteValue, idIR) > 0) {
				onValidEvaluation(next);
			}
		} else {
			if (BlackLine(whiteValue, idIR) == 0) {
				onValidEvaluation(next);
			}
			
		}
	}

	public static int BlackLine(int white, int idIR) {

        int result = (white - RobotControllerBLE.IntensityIR(idIR));
        // Drops of less than an eighth of white count as no line. With white 800, a reading of 750
        // gives 50 < 100 and returns 0, while 600 returns 200.
        if (result < white * 0.125f) return 0;

        return result;

	}

	public override void StartSimulation () {
		whiteValue = RobotControllerBLE.IntensityIR(idIR);
	}

	public override void Setup (params object[] vars) {
		idIR = (int)vars[0];
		seen = (bool)vars[1];
	}
}
