/*
 * Hands control to next when at least one of its two child conditions reports valid during an
 * Evaluate call. Setup points each child's callback at OnValidCondition, which only counts, and
 * the lifecycle calls are passed down to both children.
 */
using UnityEngine;


public class ORLogic : LogicBlock {

	private int evaluation;

	private LogicBlock[] variables = new LogicBlock[2];

	public override void Evaluate()
	{
		// The count restarts on every call. If only child 1 fires, evaluation ends at 1 and the
		// block fires; if neither fires, it stays 0.
		evaluation = 0;
		if (variables[0] != null)
			variables[0].Evaluate();
		if (variables[1] != null)
			variables[1].Evaluate();

		if (evaluation >= 1)
			onValidEvaluation(next);
	}
		


	private void OnValidCondition (LogicBlock next) {
		evaluation++;
	}


	public override void OnExitBlock() {
		for(int i = 0; i < 2; i++){
			if (variables[i] != null)
				variables[i].OnExitBlock();
		}
	}

	public override void StartSimulation() {
		for(int i = 0; i < 2; i++){
			if (variables[i] != null)
				variables[i].StartSimulation();
		}
	}

	public override void StopSimulation() {
		for(int i = 0; i < 2; i++){
			if (variables[i] != null)
				variables[i].StopSimulation();
		}
	}

    public override void CreateLogicFromBlock(Block block) {
        base.CreateLogicFromBlock(block);

        Setup(LogicBlockInChildren());
    }

    public override void Setup (object[] vars) {
		for (int i = 0; i < 2; i++) {
			LogicBlock candidate = i < vars.Length ? vars[i] as LogicBlock : null;
			if (candidate == null) {
				continue;
			}
			variables[i] = candidate;

			variables[i].onValidEvaluation = new OnValidEvaluation (OnValidCondition);

			// The callback is set before the child builds its own links; the base
			// CreateLogicFromBlock does not touch onValidEvaluation.
			candidate.CreateLogicFromBlock(candidate.GetComponent<Block>());			
		}
	}
}
