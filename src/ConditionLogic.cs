/*
 * Wraps one child condition. When the child reports valid, control passes to this block's own
 * next, and the successor the child offered is ignored. Lifecycle calls go to the brother chain
 * first and then to the child.
 */
using UnityEngine;


public class ConditionLogic : LogicBlock {

	private LogicBlock condition;

	public override void Evaluate()
	{
		condition.Evaluate();
	}

	private void OnValidCondition (LogicBlock n) {
		onValidEvaluation(next);
	}

    public override void OnExitBlock () {
		base.OnExitBlock ();
        condition.OnExitBlock();
	}

	public override void StartSimulation () {
		base.StartSimulation ();
        condition.StartSimulation();
	}

	public override void StopSimulation () {
		base.StopSimulation ();
        condition.StopSimulation();
	}

	public override void CreateLogicFromBlock (Block block) {
		base.CreateLogicFromBlock (block);

        // Needs at least one child LogicBlock; the first in sibling order becomes the condition.
        Setup(new object[] {LogicBlockInChildren()[0]});
	}

	public override void Setup (object[] vars) {
        condition = vars[0] as LogicBlock;
        if (condition == null) {
			return;
		}
		condition.onValidEvaluation = new OnValidEvaluation (OnValidCondition);

	}
}
