/*
 * Runs the same sensor test as IRLineFollowingLogic, with its own copy of BlackLine. The exception
 * is sensor 0, which falls back to the IRLogic base evaluation unless the robot is the line
 * follower.
 */
using UnityEngine;


public class IRSumobotMakeLogic : IRLogic {
    private int whiteValue;

    private bool lineFollower;

    void Awake() {
        // The robot choice is read once in Awake, so later changes to GUI_Crea.ROBOT do not reach
        // this instance.
        lineFollower = GUI_Crea.ROBOT.Equals("LINEFOLLOWER");
        Debug.Log("Awake IRSumobotMakeLogic");
    }

    public override void Evaluate() {
        if (idIR == 0 && !lineFollower) {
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
