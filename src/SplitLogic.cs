/*
 * Hands control to one successor chosen at random from the blocks linked after it. Entries that
 * are not LogicBlocks stay null, and handing null to the manager ends the scheme.
 */
using UnityEngine;


public class SplitLogic : LogicBlock {

	private LogicBlock[] upcoming;

	public override void Evaluate() {
		// The upper bound is exclusive, so with three outputs r is 0, 1 or 2; at least one output
		// is needed.
		int r = Random.Range (0, upcoming.Length);

		LogicBlock nextForSplit = upcoming [r];

		onValidEvaluation (nextForSplit);

	}

	public override void CreateLogicFromBlock (Block block) {
		Block[] nextBlocks = block.GetNext();

		LogicBlock[] blockLogics = new LogicBlock[nextBlocks.Length];


		for (int i = 0; i < nextBlocks.Length; i++) {
			if (nextBlocks[i] != null)
				blockLogics[i] = nextBlocks[i].GetComponent<LogicBlock>();
		}

		Setup(blockLogics);
	}

	public override void Setup (object[] vars) {
		upcoming = new LogicBlock[vars.Length];

		for (int i = 0; i < vars.Length; i++) {
			LogicBlock candidate = vars[i] as LogicBlock;
			if (candidate == null) {
				continue;
			}
			upcoming[i] = candidate;
		}
	}
}
