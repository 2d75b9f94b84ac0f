/*
 * Routes control to one of two successors. It evaluates its child condition, whose callback only
 * sets valid, then hands over to yes if the condition fired during that call and to no otherwise.
 */
using UnityEngine;


public class DiverterLogic: LogicBlock {

	private LogicBlock condition;

	private LogicBlock yes;

	private LogicBlock no;

	private bool valid;

	public override void Evaluate()
	{
		condition.Evaluate();		

		if (valid == true) {
			onValidEvaluation(yes);
		} else {
			onValidEvaluation(no);
		}		
		
		// Clearing valid makes each decision depend only on the condition firing in the current
		// call.
		valid = false;
	}

	private void OnValidCondition (LogicBlock next) {
		valid = true;
	}

	public override void OnExitBlock() {
		condition.OnExitBlock();
	}

	public override void StartSimulation () {
		condition.StartSimulation();
	}

	public override void StopSimulation () {
		condition.StopSimulation();
	}

	public override void CreateLogicFromBlock (Block block) {
		Block[] nextBlocks = block.GetNext();

		// Slot 0 holds the first child as the condition, followed by each linked block; Setup
		// reads indexes 1 and 2, so GetNext must return at least two entries. A null yes or no
		// handed to the manager ends the scheme.
		LogicBlock[] blockLogics = new LogicBlock[nextBlocks.Length + 1];
		blockLogics[0] = LogicBlockInChildren()[0];

		for (int i = 0; i < nextBlocks.Length; i++) {
			if (nextBlocks[i] != null)
				blockLogics[i + 1] = nextBlocks[i].GetComponent<LogicBlock>();
		}

		Setup(blockLogics);
	}

	public override void Setup (object[] vars) {
		condition = vars[0] as LogicBlock;
		if (condition == null) {
			return;
		}

		condition.onValidEvaluation = new OnValidEvaluation(OnValidCondition);

		yes = vars[1] as LogicBlock;
		no = vars[2] as LogicBlock;
	}

	public override string ToString () {
		return base.ToString() + "condition: " + condition.ToString();
	}
}
