using UnityEngine;


public class ANDLogic : LogicBlock {

	private int evaluation;

	private LogicBlock[] variables = new LogicBlock[2];

	public override void Evaluate()
	{
		evaluation = 0;
		variables[0].Evaluate();
		variables[1].Evaluate();

		if (evaluation == 2)
			onValidEvaluation(next);
	}
	
	private void OnValidCondition (LogicBlock next) {
		evaluation++;
	}

	public override void OnExitBlock() {
		for(int i = 0; i < 2; i++){
			variables[i].OnExitBlock();
		}
	}

	public override void StartSimulation() {
		for(int i = 0; i < 2; i++){
			variables[i].StartSimulation();
		}
	}

	public override void StopSimulation() {
		for(int i = 0; i < 2; i++){
			variables[i].StopSimulation();
		}
	}

	public override void CreateLogicFromBlock (Block block) {
		base.CreateLogicFromBlock (block);

		Setup(LogicBlockInChildren());
	}

	public override void Setup (object[] vars) {
		for (int i = 0; i < 2; i++) {
			LogicBlock candidate = vars[i] as LogicBlock;
			if (candidate == null) {
				continue;
			}
			variables[i] = candidate;

			variables[i].onValidEvaluation = new OnValidEvaluation (OnValidCondition);

			candidate.CreateLogicFromBlock(candidate.GetComponent<Block>());			
		}
	}
}
